/*
 * Level difficulty tiers with explicit values stepping by ten.
 */
namespace Game.Data.Levels
{
    public enum LevelComplexity
    {
        Normal  = 0,
        Hard = 10,
        SuperHard = 20
    }
}
