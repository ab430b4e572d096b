/*
 * Returns a nullable float entry position, so callers must handle null.
 */
namespace Game.Kitchen.Visitors.Spawning
{
    public interface IEnterPositionSelector
    {
        float? GetEnterPosition();
    }
}
