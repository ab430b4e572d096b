/*
 * Level counter started and stopped with the LevelController, reporting ticks as ints and level
 * end through callbacks, and supplying booster dialog behaviours for continuing.
 */
using Core.Analytics.Metrica.Data;
using UI.Kitchen.BoostersDialogs;

namespace Game.Levels
{
    public interface ILevelCounter
    {
        int  additionalValue { get; }
        string failString { get; }
        bool hasContinueBooster { get;}
        string boosterDescription { get;}

        void Start(LevelController levelController, System.Action<int> counterTickHandler, System.Action onEndLevel, 
            bool additional);
        void Stop(LevelController levelController);
        /// <summary>
        /// Both booster behaviours take an IGameSuccessor, through which a dialog can prolong or
        /// interrupt the level.
        /// </summary>
        IBoosterDialogBehaviour GetUseBoosterBehavior(IGameSuccessor successor);
        IBoosterDialogBehaviour GetBuyBoosterBehavior(IGameSuccessor levelController, MetricaLevelData metricaLevelData);
    }
}
