/*
 * Anything exposing its current data of type T.
 */
namespace GameKit
{
    public interface IDatable<T>
    {
        T CurrentData { get; }
    }
}
