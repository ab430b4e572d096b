/*
 * A level's goal is money, likes, or a products count.
 */
namespace Game.Data.Levels
{
    public enum LevelGoalType
    {
        Money,
        Likes,
        Products
    }
}
