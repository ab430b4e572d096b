namespace Game.Levels
{
    /// <summary>
    /// Events that count toward a goal, and the target value.
    /// </summary>
    public interface ILevelGoal
    {
        string[] goalEvents { get; }
        int     goalParameter { get; }
    }
}
