/*
 * Current kitchen and level ids, completion state, lock-level checks and the previous kitchen.
 */
namespace Game.Profiles
{
    public interface ICurentLevel
    {
        string KitchenId { get; }
        string CurrentLevelId { get; }
        bool IsAllLevelCompleted { get; }
        bool IsPassLockLevel(string lockLevel);
        string GetPreviousKitchen();
    }
}
