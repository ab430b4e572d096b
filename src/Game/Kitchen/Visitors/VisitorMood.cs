/*
 * Visitor moods used by spawn points and mood time stamp providers.
 */
namespace Game.Kitchen.Visitors
{
    public enum VisitorMood
    {
        Happy,
        Warried,
        Angry
    }
}
