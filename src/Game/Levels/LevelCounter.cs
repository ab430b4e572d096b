/*
 * Base for the counters that end a level. A factory picks the timer or visitor variant from level
 * data and fills in the base and continue amounts, while the shared methods build the
 * continue-booster dialogs from each subclass's booster type and header. Subclasses implement
 * Start and Stop, which drive the tick and end callbacks supplied by LevelController.
 */
using System;
using Core;
using Core.Analytics.Metrica.Data;
using Core.Data.Levels;
using Game.Boosters;
using Game.Data.Levels;
using Game.Profiles;
using UI.Kitchen;
using UI.Kitchen.BoostersDialogs;
using UnityEngine;

namespace Game.Levels
{
    public abstract class LevelCounter : Core.MessengeHandler, ILevelCounter
    {
        /// <summary>
        /// counterParameter is used for the first run and additionalValue after a continue; both
        /// are set only by the factory below.
        /// </summary>
        public int counterParameter { get; private set; }
        public int additionalValue { get; private set; }

        public abstract Booster continueBoosterType { get; }
        public abstract string boosterHeaderId { get; }
        public abstract string boosterDescription { get; }
        public abstract bool hasContinueBooster { get; }
        public abstract string failString { get; }

        /// <summary>
        /// Unknown counter types throw. For example, a Timer with Parameter 60 and additionalParam
        /// 15 counts from 60 first and from 15 after a continue.
        /// </summary>
        public static LevelCounter GetLevelCounter(LevelParam<CounterType> levelLevelCounter, int additionalParam)
        {
            switch (levelLevelCounter.Type)
            {
                case CounterType.Timer:
                    return new TimerLevelCounter() { counterParameter = levelLevelCounter.Parameter, additionalValue = additionalParam };
                case CounterType.Visitors:
                    return new VisitorsLevelCounter() { counterParameter = levelLevelCounter.Parameter, additionalValue = additionalParam };
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public abstract void Start(LevelController levelController, Action<int> OnTickCallback, Action OnEndCallback, bool additional);

        public abstract void Stop(LevelController levelController);

        /// <summary>
        /// Both dialogs call the successor's ProlongGame when the player continues; the buy version
        /// also records into the Metrica level data.
        /// </summary>
        public IBoosterDialogBehaviour GetBuyBoosterBehavior(IGameSuccessor successor, MetricaLevelData metricaLevelData)
        {
            return new BuyContinueBoosterController(continueBoosterType, boosterHeaderId, metricaLevelData, successor, successor.ProlongGame);
        }

        public IBoosterDialogBehaviour GetUseBoosterBehavior(IGameSuccessor successor)
        {
            return new UseBoosterController(continueBoosterType, boosterHeaderId, successor, successor.ProlongGame);
        }
    }
}
