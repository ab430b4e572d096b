/*
 * Kitchen product identified only by its uniqueId string.
 */
namespace Game.Kitchen.Core
{
    public interface IProduct
    {
        string uniqueId { get; }
    }
}
