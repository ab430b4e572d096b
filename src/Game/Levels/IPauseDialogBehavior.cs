/*
 * Pause dialog actions: check or select boosters, exit or continue the level.
 */
using Game.Boosters;

namespace Game.Levels
{
    public interface IPauseDialogBehavior
    {
        bool IsBoosterUsed(Booster key);
        void BoosterSelected(Booster b);
        void ExitLevel();
        void ContinueLevel();
    }
}
