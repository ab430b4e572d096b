/*
 * Returns a float time stamp for each VisitorMood.
 */
namespace Game.Kitchen.Visitors
{
    public interface IMoodTimeStampsProvider
    {
        float GetTimeStampFor(VisitorMood mood);
    }
}
