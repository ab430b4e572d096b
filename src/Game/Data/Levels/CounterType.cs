/*
 * A level counter is either a Timer or a Visitors count.
 */
namespace Game.Data.Levels
{
    public enum CounterType
    {
        Timer,
        Visitors
    }
}
