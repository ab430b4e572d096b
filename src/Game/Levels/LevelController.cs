/*
 * Runs one kitchen level from setup to exit. InitLevel loads the level data, switching to the
 * low-skill variant once the stored fail count reaches the level's threshold. It then builds the
 * kitchen objects, wires up the analytics, goal and condition listeners, and starts the counter
 * plus a per-frame coroutine that drives the spawner. Goal events add up in currentGoalParameter,
 * and the counter's end callback or a failing condition decides between victory, a
 * continue-booster popup or a loss. The flag isProcessing guards the end path and teardown, while
 * isPaused and _isEnd gate spawning; leaving the level goes through LeaveLevel, which records the
 * coins and loads the meta scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Analytics;
using Core.Analytics.Metrica;
using Core.Analytics.Metrica.Data;
using Core.Data;
using Core.Data.Levels;
using Core.Logs;
using Core.UI;
using Game.Audio;
using Game.Boosters;
using Game.Data.Levels;
using Game.Kitchen.Core;
using Game.Kitchen.Data;
using Game.Kitchen.Input;
using Game.Kitchen.Utensils;
using Game.Kitchen.Visitors;
using Game.Kitchen.Visitors.Spawning;
using Game.Levels.Building;
using Game.Profiles;
using UI;
using UI.Kitchen;
using UI.Kitchen.BoostersDialogs;
using UnityEngine;

namespace Game.Levels
{
    public class LevelController : Core.BaseGameEntity, IGameSuccessor, ILevelViewController, IPauseDialogBehavior, IPausable, ILevelAnalyticsBehavior
    {
        /// <summary>
        /// Counter value at or below which the red screen animation starts. The check is only
        /// attached when the counter is a TimerLevelCounter, so in practice this is seconds left.
        /// </summary>
        [SerializeField, TooltipAttribute("Seconds To End When Start Play RedScreenAnimation"), Range(1, 20)]
        private int endGameSecondAlarm = 10;
        /// <summary>
        /// When a timer counter reaches this value or lower, _isEnd is set and the update coroutine
        /// stops feeding the spawner; ProlongGame clears it again.
        /// </summary>
        private int _stopSpawnTime = 5;
        
        /// <summary>
        /// Holds either the regular level data or its low-skill variant, both looked up by the same
        /// level id.
        /// </summary>
        private IDLevel level;
        private ISpawner spawner;

        /// <summary>
        /// Running sum of all goal-event payloads, compared with levelGoal.goalParameter to decide
        /// victory.
        /// </summary>
        private int currentGoalParameter;

        /// <summary>
        /// True while the counters run; StopLevelProcess clears it. OnEndLevel(bool) only acts
        /// while it is set, and OnDestroy only stops the counters if it is still set.
        /// </summary>
        [SerializeField, ReadOnly]
        private bool isProcessing;

        private ILevelCounter levelCounter;
        private IComboCounter comboCounter;
        private ILevelGoal levelGoal;
        private FBLevelAnalyticsData levelAnalyticsData;
        private MetricaLevelData metricaLevelData;
        private IGoalMoneyCounter moneyCounter;
        /// <summary>
        /// Boosters picked in the pause dialog, applied and cleared by AddBoostersAfterPause when
        /// play resumes.
        /// </summary>
        private BoosterBoxStatus boosterSelectedStatus = new BoosterBoxStatus();

        /// <summary>
        /// Mirrors PauseHandler through the OnPause and OnResume callbacks.
        /// </summary>
        [SerializeField, ReadOnly]
        private bool isPaused;
        [SerializeField, ReadOnly]
        private bool _isEnd;

        private ILevelView levelView;
        private LevelSoundsEffect levelsSoundEffect;

        /// <summary>
        /// Goal money plus combo rewards, e.g. 120 from the goal counter and 30 from combos gives
        /// 150; read on completion, on loss and when leaving.
        /// </summary>
        private int EarnedMoney => moneyCounter.EarnedMoney + comboCounter.totalReward;
        /// <summary>
        /// Multicast tick handler rebuilt from scratch on each StartLevelCounter call.
        /// </summary>
        private Action<int> counterTickHandler;

        private List<ILevelCondition> conditions;
        private LevelFailCause failCause;

        /// <summary>
        /// Entry point for the level; every other member reads the fields assigned here. Objects
        /// are created before the analytics and event wiring because those read levelGoal and
        /// conditions, and the level is started last.
        /// </summary>
        internal void InitLevel(ILevelCreatorObjects levelCreator)
        {
            level = DataManager.Data.ById<DLevelData>(Profile.main.CurrentLevelInfo.CurrentLevelId);
            // A threshold of 0 means the level has no low-skill variant. For example, with a
            // threshold of 3 and a stored "levelFails" count of 3, the LowSkillDLevelData with the
            // same id replaces the level.
            bool hasLowSkillConfig = level.FailsToUseAnotherConfig != 0;
            bool lowSkillAchived = false;
            Debug.Log($"That level has special low skill config: {hasLowSkillConfig}={level.FailsToUseAnotherConfig}");
            if (hasLowSkillConfig)
            {
                // This count is raised by LoseLevel and by an accepted exit, so it survives
                // between sessions in PlayerPrefs.
                int amount = PlayerPrefs.GetInt("levelFails" + Profile.main.CurrentLevelInfo.CurrentLevelId, 0);
                Debug.Log($"Already fails maked on this level: {amount}");
                if (amount >= level.FailsToUseAnotherConfig)
                {
                    level = DataManager.Data.ById<LowSkillDLevelData>(Profile.main.CurrentLevelInfo.CurrentLevelId);
                    lowSkillAchived = true;
                }
            }
            CreateLevelObjects(levelCreator.BuildKicthenObjects(level, lowSkillAchived));
            SetLevelAnalytics();
            // The listeners are in place before StartLevel starts the counter and spawner.
            SubscribeToLevelEvents();
            StartLevel();
            ActivityHandler.Prepare();
            CraftLog.LogToFile("VisitorMove", "--------------Level " + Profile.main.CurrentLevelInfo.CurrentLevelId + "--------------");
            levelCreator.Done();
        }

        /// <summary>
        /// The spawner is assigned before InitVisitors, which enumerates it.
        /// </summary>
        private void CreateLevelObjects(ILevelObjects levelCreatorObjects)
        {
            InitLevelView(levelCreatorObjects.View);
            spawner = levelCreatorObjects.Spawner;
            InitVisitors();
            comboCounter = levelCreatorObjects.ComboCounter;
            levelsSoundEffect = levelCreatorObjects.SoundEffect;
            levelGoal = levelCreatorObjects.LevelGoal;
            levelCounter = levelCreatorObjects.Counter;
            metricaLevelData = levelCreatorObjects.Metrica;
            levelAnalyticsData = levelCreatorObjects.FbAnalytics;
            moneyCounter = levelCreatorObjects.MoneyCounter;
            conditions = levelCreatorObjects.LevelCondition;
        }

        private void InitVisitors()
        {
            // These are static, so they are shared by every visitor. PriceFactor is reset to 1
            // each level, and the likes and products money counters multiply by it.
            Visitor.ShowLike = level.LevelGoal.Type == LevelGoalType.Likes;
            Visitor.PriceFactor = 1f;

            // The spawner enumerates its visitors; each one reports analytics back to this
            // controller.
            foreach (IVisitor visitor in spawner)
            {
                visitor.SetAnalyticsBehavior(this);
            }
        }

        private void InitLevelView(ILevelView view)
        {
            levelView = view;
            levelView.SetController(this);
        }

        private void SetLevelAnalytics()
        {
            FindAnalytics<TrashBin>();
            FindAnalytics<Tray>();
            FindAnalytics<IngredientBowl>();
        }

        /// <summary>
        /// FindObjectsOfType only returns active scene objects of T; each one gets this controller
        /// as its analytics sink.
        /// </summary>
        private void FindAnalytics<T>() where T : MonoBehaviour, IAnalyticable
        {
            foreach (T analytic in FindObjectsOfType<T>())
            {
                analytic.SetLevelAnalyticsBehaviour(this);
            }
        }

        /// <summary>
        /// Mirrors SubscribeToLevelEvents with the same event names and conditions; called from
        /// OnDestroy.
        /// </summary>
        private void UnsubscibeFromLevelEvents()
        {
            foreach (string levelEvent in levelGoal.goalEvents)
            {
                Ignore<int>(levelEvent, OnGoalProgress);
            }

            foreach (ILevelCondition lvlCond in conditions)
            {
                lvlCond.Unsubscribe();
            }
        }
        
        /// <summary>
        /// Each goal event routes its int payload to OnGoalProgress; each condition reports failure
        /// through OnFailCondition.
        /// </summary>
        private void SubscribeToLevelEvents()
        {
            foreach (string levelEvent in levelGoal.goalEvents)
            {
                ListenTo<int>(levelEvent, OnGoalProgress);
            }

            foreach (ILevelCondition lvlCond in conditions)
            {
                lvlCond.Subscribe(OnFailCondition);
            }
        }

        /// <summary>
        /// Does nothing when the profile holds none of this booster. Otherwise it applies the
        /// booster to the given visitors and consumes one copy.
        /// </summary>
        private void ApplyBooster(Booster booster, IVisitor[] visitors)
        {
            if (Profile.main.GetTotalBoostersOf(booster) > 0)
            {
                BaseBooster.CreateBooster(booster, visitors).Apply();
                Profile.main.AddBooster(booster, -1);
            }
        }

        /// <summary>
        /// Applies the start boosters flagged active in GameState. The animation and analytics
        /// entry run whenever the flag is set, whether or not the profile still held a copy.
        /// </summary>
        private void ApplyBoosters()
        {
            Booster[] boosterTypes = new Booster[] { Booster.JazzBand, Booster.MasterChef, Booster.NeatCooking };
            foreach (Booster booster in boosterTypes)
            {
                if (GameState.main.BoosterActiveStatus.Check(booster))
                {
                    levelView.AnimateBooster(booster);
                    ApplyBooster(booster, spawner.ToArray());
                    levelAnalyticsData.ApplyBooster(booster);
                }
            }
        }

        /// <summary>
        /// Applies each booster chosen during the pause, marks it active in GameState so
        /// IsBoosterUsed reports it, and clears the selection so a later resume does not apply it
        /// again.
        /// </summary>
        private void AddBoostersAfterPause()
        {
            Booster[] boosterTypes = new Booster[] { Booster.JazzBand, Booster.MasterChef, Booster.NeatCooking };
            foreach (Booster booster in boosterTypes)
            {
                if (boosterSelectedStatus.Check(booster))
                {
                   
                    ApplyBooster(booster, spawner.ToArray());
                    GameState.main.BoosterActiveStatus.ChangeState(booster, true);
                    levelView.AnimateBooster(booster);
                    boosterSelectedStatus.ChangeState(booster, false);
                }
            }
        }

        /// <summary>
        /// The first yield delays KITCHEN_ACTIVATED by one frame. The loop then runs every frame
        /// for the object's lifetime, and the metrica time grows even while paused or after _isEnd
        /// is set.
        /// </summary>
        private System.Collections.IEnumerator UpdateCorotine()
        {
            yield return null;
            Notify("KITCHEN_ACTIVATED");
            while (true)
            {
                yield return null;
                if (_isEnd==false && isPaused==false)
                {
                    spawner.Update(Time.deltaTime);
                }
                metricaLevelData.time += Time.deltaTime;
            }
        }

        /// <summary>
        /// If the level already stopped through StopLevelProcess, only the listeners and the pause
        /// registration are cleaned up.
        /// </summary>
        private void OnDestroy()
        {
            UnsubscibeFromLevelEvents();

            if (isProcessing)
            {
                levelCounter.Stop(this);
                moneyCounter.StopCounting();
            }

            PauseHandler.UnregisterPausable(this);
        }

        /// <summary>
        /// isPaused is set through OnPause, the IPausable callback registered with PauseHandler, so
        /// a repeat call while paused does nothing.
        /// </summary>
        public void Pause()
        {         
            if(!isPaused)
            {
                levelView.ShowPause(this);
                PauseHandler.Pause();
            }
        }

        #region level_calcelation

        /// <summary>
        /// Order matters here: the counter is started before its values are copied into the
        /// continue-booster analytics, and the boosters are applied to whatever visitors the
        /// spawner already holds before GameState prepares the level.
        /// </summary>
        private void StartLevel()
        {
            PauseHandler.RegisterPausable(this);
            levelAnalyticsData.Reset();
            metricaLevelData.Reset();

            currentGoalParameter = 0;
            StartLevelCounter(false);
            metricaLevelData.continueBoosterData.SetBoosterParameters(levelCounter);
            isProcessing = true;
            ApplyBoosters();
            GameState.main.PrepareStartLevel();
            MetricaAnalyticsManager.main.levelAnalyticsSender.SendLevelLoadedEvent();

            FacebookAnalyticsManager.main.LevelStarted(Profile.main.CurrentLevelInfo.CurrentLevelId);
            StartCoroutine(UpdateCorotine());
        }

        /// <summary>
        /// Passing false starts the counter from its base parameter, and passing true starts it
        /// from additionalValue after a continue. Only timer counters get the red-screen and
        /// stop-spawn checks.
        /// </summary>
        private void StartLevelCounter(bool additional)
        {
            counterTickHandler = OnCounterTick;
            if (levelCounter is TimerLevelCounter)
            {
                counterTickHandler += CheckTimeToPlayRedScreenAnimation;
                counterTickHandler += CheckStopSpawner;
            }
            levelCounter.Start(this, counterTickHandler, OnEndLevel, additional);
        }

        /// <summary>
        /// With endGameSecondAlarm at 10, ticks 59 through 11 do nothing and tick 10 starts the
        /// animation.
        /// </summary>
        private void CheckTimeToPlayRedScreenAnimation(int currentcounter)
        {
            if (currentcounter <= endGameSecondAlarm)
            {
                levelView.StartRedScreenAnimation();
                counterTickHandler -= CheckTimeToPlayRedScreenAnimation;
            }
        }

        /// <summary>
        /// With _stopSpawnTime at 5, the tick reporting 5 sets _isEnd, which halts spawner updates.
        /// </summary>
        private void CheckStopSpawner(int currentcounter)
        {
            if (currentcounter <= _stopSpawnTime)
            {
                _isEnd = true;
                counterTickHandler -= CheckStopSpawner;
            }
        }

        /// <summary>
        /// The float cast avoids integer division. With a goal of 100, a sum of 70 gives 0.7 and
        /// GOAL_ALMOST_COMPLETED is sent; every later event sends it again.
        /// </summary>
        private void OnGoalProgress(int progressAmount)
        {
            currentGoalParameter += progressAmount;
            levelView.goalValue = currentGoalParameter;
            metricaLevelData.currentGoalParameter = currentGoalParameter;

            if ((float)currentGoalParameter / levelGoal.goalParameter >= 0.7f)
            {
                Notify("GOAL_ALMOST_COMPLETED");
            }
        }

        private void OnCounterTick(int currentCounterParameter)
        {
            levelView.counterValue = currentCounterParameter;
        }

        /// <summary>
        /// Records the fail cause and pauses, then picks one of three paths. If a SecondChance is
        /// owned, it offers to use it. If the level is past the continue unlock, it offers to buy
        /// one. Otherwise it ends the level as a loss. Both popups continue through the condition's
        /// own ProlongGame.
        /// </summary>
        private void OnFailCondition(ILevelCondition condition)
        {
            levelAnalyticsData.failCause = condition.AnalyticsFailString;
            metricaLevelData.reasonOfFail = "fail";
            failCause = condition.failCause;
            PauseHandler.Pause();
            if (Profile.main.GetTotalBoostersOf(Booster.SecondChance) > 0)
            {
                ShowBoosterPopup(new UseBoosterController(Booster.SecondChance, condition.boosterHeaderId, this,
                    condition.ProlongGame));
            }
            else if(Profile.main.CurrentLevelInfo.IsPassLockLevel(GlobalSettings.main.continueBoostersLevelUnlock))
            {
                ShowBoosterPopup(new BuyContinueBoosterController(Booster.SecondChance, condition.boosterHeaderId,
                       metricaLevelData, this, condition.ProlongGame));
            }
            else
            {
                StopLevelProcess();
                InterruptGame();
            }
        }

        /// <summary>
        /// Called when the counter runs out. A sum of 95 against a goal of 100 is a failure. The
        /// failure path stops the counters before offering the counter's own continue booster, so
        /// ProlongGame has to restart them.
        /// </summary>
        private void OnEndLevel()
        {
            bool victory = currentGoalParameter >= levelGoal.goalParameter;
            levelAnalyticsData.failCause = levelCounter.failString;
            metricaLevelData.reasonOfFail = "few";
            failCause = LevelFailCause.GoalFailed;

            levelView.StopRedScreenAnimation();
            if (victory == false)
            {
                StopLevelProcess();
                PauseHandler.Pause();
                if (levelCounter.hasContinueBooster)
                {
                    ShowBoosterPopup(levelCounter.GetUseBoosterBehavior(this));
                }
                else if (Profile.main.CurrentLevelInfo.IsPassLockLevel(GlobalSettings.main.continueBoostersLevelUnlock))
                {
                    ShowBoosterPopup(levelCounter.GetBuyBoosterBehavior(this, metricaLevelData));
                }
                else
                {
                    InterruptGame();
                }
                return;
            }
            // The victory path goes through the overload, which only acts while isProcessing is
            // still true.
            OnEndLevel(true);
        }

        private void ShowBoosterPopup(IBoosterDialogBehaviour behaviour)
        {
            PopupController.main.AddToQueue<BoosterPopup>("booster").UpdateUI(behaviour);
        }
        /// <summary>
        /// Continues the level after a continue booster: it clears _isEnd so spawning resumes and
        /// shows additionalValue on the counter. For visitor counters it asks the spawner for
        /// additionalValue extra visitors using the level queue's wave settings. It then restarts
        /// the counter in additional mode along with the combo and money counters.
        /// </summary>
        public void ProlongGame()
        {
            _isEnd = false;
            MetricaAnalyticsManager.main.levelAnalyticsSender.SendContinueLevelEvent(metricaLevelData);
            metricaLevelData.continueBoosterData.SetBoosterUsed();
            levelAnalyticsData.continueBooster = true;
            PauseHandler.Resume();
            levelView.counterValue = levelCounter.additionalValue;
            if (levelCounter is VisitorsLevelCounter)
            {
                WaveSettings queueSettings = DataManager.Data.ById<DLevelQueue>(level.UniqueID).WaveSettings;
                queueSettings.TotalVisitors = levelCounter.additionalValue;
                spawner.AdditionalVisitors(queueSettings);
            }

            StartLevelCounter(true);
            comboCounter.Start();

            moneyCounter.StartCounting();
            isProcessing = true;
            levelsSoundEffect.PlayKitchenAmbient();
        }
        /// <summary>
        /// Sends LEVEL_STOP and loses without checking isProcessing, so callers stop the counters
        /// themselves.
        /// </summary>
        public void InterruptGame()
        {
            Notify("LEVEL_STOP");
            LoseLevel();
        }

        /// <summary>
        /// The isProcessing guard ensures a level is completed or lost at most once through this
        /// path.
        /// </summary>
        private void OnEndLevel(bool victory)
        {
            if (isProcessing)
            {
                StopLevelProcess();
                Notify("LEVEL_STOP");
                PauseHandler.Pause();

                if (victory)
                {
                    CompleteLevel();
                }
                else
                {
                    LoseLevel();
                }
            }
        }

        private void StopLevelProcess()
        {
            isProcessing = false;
            levelCounter.Stop(this);
            comboCounter.Stop();
            moneyCounter.StopCounting();
        }

        /// <summary>
        /// The victory dialog hands the rewarded-video coins to LeaveVictoryLevel. Its second
        /// argument is true when task progress is not clear.
        /// </summary>
        private void CompleteLevel()
        {
            int reward = EarnedMoney;
            levelsSoundEffect.PlayLevelFinishSound(true);
            levelAnalyticsData.money = reward;
            FacebookAnalyticsManager.main.LevelSucceed(levelAnalyticsData);
            
            metricaLevelData.coinsEarned = reward;
            PauseHandler.UnregisterPausable(this);
            levelView.ShowVictoryDialog(reward, !GameState.main.TasksController.IsClearProgress,
                LeaveVictoryLevel);
        }

        private void LeaveVictoryLevel(int videoCoinsReward)
        {
            metricaLevelData.coinsFromVideo = videoCoinsReward;
            MetricaAnalyticsManager.main.levelAnalyticsSender.SendWinLevelEvent(metricaLevelData);
            GameState.main.WinLevel();
            AnalyticsData.main.ResetAfterVictory();
            LeaveLevel(videoCoinsReward);
        }

        /// <summary>
        /// Stores the level's total coins, e.g. 150 earned plus 50 from video gives 200, then loads
        /// the meta scene.
        /// </summary>
        private void LeaveLevel(int videoCoinsReward)
        {
            GameState.main.SetCoinsInLastLevel(EarnedMoney + videoCoinsReward);
            levelsSoundEffect.LeaveKitchen();
            CraftLog.LogToFile("VisitorMove", "=============================================");
            SceneLoader.LoadMetaScene();
        }

        /// <summary>
        /// Raises the stored fail count that InitLevel reads, e.g. from 2 to 3, so a threshold of 3
        /// switches to the low-skill config on the next load. It offers a repeat while attempts
        /// remain, otherwise it leaves with no video coins.
        /// </summary>
        public void LoseLevel()
        {
            int amount = PlayerPrefs.GetInt("levelFails" + Profile.main.CurrentLevelInfo.CurrentLevelId, 0);
            PlayerPrefs.SetInt("levelFails" + Profile.main.CurrentLevelInfo.CurrentLevelId, amount + 1);
            GameState.main.LoseLevel();

            levelsSoundEffect.PlayLevelFinishSound(false);
            levelAnalyticsData.money = EarnedMoney;
            AnalyticsData.main.AddTry();

            FacebookAnalyticsManager.main.LevelFailed(levelAnalyticsData);
            MetricaAnalyticsManager.main.levelAnalyticsSender.SendFailLevelEvent(metricaLevelData);

            if (Profile.main.totalAttempts > 0)
            {
                ShowRepeatLevel();
            }
            else
            {
                LeaveLevel(0);
            }
        }

        /// <summary>
        /// The popup's fallback action leaves the level with no video coins.
        /// </summary>
        private void ShowRepeatLevel()
        {
            PopupController.main.AddToQueue<RepeatLevelPopup>("repeatLevel").UpdateUI(
                new RepeatLevelController(failCause, () => LeaveLevel(0)));
        }

        /// <summary>
        /// An accepted exit does the same fail-count and GameState bookkeeping as LoseLevel, but
        /// reports the reason "out", sends no Facebook event and offers no repeat. A declined exit
        /// reopens the pause dialog.
        /// </summary>
        private void OnExitGameQuestionAnswered(bool accepted)
        {
            if (accepted)
            {
                int amount = PlayerPrefs.GetInt("levelFails" + Profile.main.CurrentLevelInfo.CurrentLevelId, 0);
                PlayerPrefs.SetInt("levelFails" + Profile.main.CurrentLevelInfo.CurrentLevelId, amount + 1);
                GameState.main.LoseLevel();
                AnalyticsData.main.AddTry();
                metricaLevelData.reasonOfFail = "out";
                MetricaAnalyticsManager.main.levelAnalyticsSender.SendFailLevelEvent(metricaLevelData);

                StopLevelProcess();
                LeaveLevel(0);
            }
            else
            {
                levelView.ShowPause(this);
            }
        }
#endregion

    public void ForceSpawnVisitor()
    {
            spawner.ForceSpawnVisitor();
    }

    /// <summary>
    /// Counts the removal as useful when no visitor's order contains the product; with no visitors,
    /// All returns true and it is counted.
    /// </summary>
    public void CheckRemovedProduct(IProduct product)
    {
            if (spawner.All(v => v.HasProductInOrder(product) == false))
            {
                levelAnalyticsData.usefulRemovedCount++;
            }
    }

    /// <summary>
    /// Tray touches go to the Facebook analytics data, while ingredient touches below go to the
    /// Metrica data.
    /// </summary>
    public void AddTrayUsefulTouches()
    {
            levelAnalyticsData.usefulTouchesCount++;
        }

    public void AddIngredientUsefulTouches()
    {
            metricaLevelData.usefulTouchesCount++;
        }

    public void AddProducts(int productsAmount)
    {
            metricaLevelData.dishesData.AddDishes(productsAmount);
        }

    public void AddProductDone()
    {
            metricaLevelData.dishesData.AddGivenDishes(1);
        }

    public void AddProductsFailed(int productsAmount)
    {
            metricaLevelData.dishesData.AddFailedDishes(productsAmount);
        }

    public void AddTips(int tipsAmount)
    {
            metricaLevelData.tips += tipsAmount;
        }

    public void AddVisitorWaitingTime(float waitingTime)
    {
            metricaLevelData.AddVisitorWaitingTime(waitingTime);
        }

    public void OnPause()
    {
            isPaused = true;
        }

    public void OnResume()
    {
            isPaused = false;
        }

    /// <summary>
    /// True when the booster was either activated before the level or selected during this pause.
    /// </summary>
    public bool IsBoosterUsed(Booster key)
    {
            return GameState.main.BoosterActiveStatus.Check(key) || boosterSelectedStatus.Check(key);
    }

    /// <summary>
    /// Only inactive boosters are handled. With none owned, the pause closes and a purchase popup
    /// is queued that reopens the pause when done. Otherwise the selection state is changed with a
    /// null argument, and AddBoostersAfterPause applies it later.
    /// </summary>
    public void BoosterSelected(Booster b)
    {
            bool active = GameState.main.BoosterActiveStatus.Check(b);
            if (active == false)
            {
                if (Profile.main.GetTotalBoostersOf(b) == 0)
                {
                    ShowBoosterPopup(new BuyStarterBoosterController(b, metricaLevelData, () => levelView.ShowPause(this)));
                    levelView.ClosePause();
                    return;
                }
                boosterSelectedStatus.ChangeState(b, null);
                return;
            }
        }

    /// <summary>
    /// Skipped while the question popup is already showing, so only one exit question is queued.
    /// </summary>
    public void ExitLevel()
    {
            if (PopupController.main.GetPopUpWindow<QuestionPopup>().isActiveAndEnabled == false)
            {
                PopupController.main.AddToQueue<QuestionPopup>("question").UpdateUI("PAUSEDIALOG_INCASE_TEXT", "YES", "NO", OnExitGameQuestionAnswered);
                levelView.ClosePause();
            }
        }

    /// <summary>
    /// Does nothing unless paused. It resumes first, then applies the boosters selected during the
    /// pause.
    /// </summary>
    public void ContinueLevel()
    {
            if (isPaused == false)
            {
                return;
            }
            PauseHandler.Resume();
            levelView.ClosePause();
            AddBoostersAfterPause();
        }
}
}
