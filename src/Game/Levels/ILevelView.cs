/*
 * Level screen contract: it shows messages, pause and victory dialogs, booster and red-screen
 * animations, and takes goal, counter, combo and level number values through write-only
 * properties.
 */
using Game.Boosters;
using Game.Data.Levels;

namespace Game.Levels
{
    public interface ILevelView : IMessageShower
    {
        void SetController (ILevelViewController controller);
        void ShowPause(IPauseDialogBehavior behavior);
        void ClosePause();
        /// <summary>
        /// OnDialogClosed receives an int when the victory dialog closes.
        /// </summary>
        void ShowVictoryDialog(int income, bool adsBtnEnable, System.Action<int> OnDialogClosed);
        void AnimateBooster(Booster boosterType);
        void StartRedScreenAnimation();
        void StopRedScreenAnimation();

        LevelGoalType   goal        { set; }
        ConditionLevel  conditions  { set; }
        CounterType     counter     { set; }

        int    goalMaxValue { set; }
        int    goalValue    { set; }
        int    counterValue { set; }

        int     comboLevel { set; }
        float   comboProgress { set; }

        string LevelNumber { set; }
    }
}
