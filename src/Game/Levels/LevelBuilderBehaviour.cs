/*
 * Builds a kitchen level scene. Init stores the current kitchen settings, queues the "visitors"
 * asset bundle download and pauses the game. When that bundle arrives, the handler keeps the
 * prefabs, builds the kitchen and hands this builder to a new LevelController. BuildKicthenObjects
 * then gathers the level's data records and builds the goal, counter, combo, sounds, spawners and
 * fail conditions into one LevelHelpers. It needs the downloaded prefabs, so it only works after
 * the bundle has arrived. Done resumes the paused game and marks the build finished.
 */
using Core;
using Core.AssetsManager;
using Core.Data;
using Core.Utils;
using Core.Analytics;
using Game.Data.Levels;
using Game.Kitchen;
using Game.Kitchen.Data;
using Game.Kitchen.Visitors.Spawning;
using Game.Levels.Building;
using Game.Profiles;
using Game.Audio;
using Core.Analytics.Metrica.Data;
using System.Collections.Generic;
using UnityEngine;
using Game.Kitchen.Visitors;
using Game.Kitchen.Visitors.Data;
using Game.Boosters;
using System;
using Game.Tutorial;
using Core.Data.Levels;

namespace Game.Levels
{
     public class LevelBuilderBehaviour : BaseGameEntity, ILevelCreatorObjects, ISceneBuilder
	{
		[Tooltip("Prefab to instantiate kitechen visitors spawn points.")]
        [SerializeField]
		private VisitorSpawnPoint spawnPointPrefab;    
        [SerializeField]
        private UI.Kitchen.KitchenHUD hud;

        /// <summary>
        /// Stays null until the visitors bundle arrives; BuildVisitors passes it to
        /// VisitorsBuilder.
        /// </summary>
        List<GameObject> visitorsPrefabs = null;

        public ILevelView View {
            get { return hud; }
        }
       
		/// <summary>
		/// Set only by Done, after the pause that Init started has been released.
		/// </summary>
		public bool IsFinishBuildScene { get; private set; }
		
		/// <summary>
		/// LifeCycle of the Scene Build.
		/// </summary>
		public void UnLoad()
		{			
       }
      
        KitchenSettings _currentKicthen;
        /// <summary>
        /// Taken from the profile when the bundle arrives and passed to BuildSoundEffect.
        /// </summary>
        bool _HasNewUpgrade;

        public void Init()
		{
			_currentKicthen = GameState.main.GetCurrentKitchenSetting();
			
            LoadVisitorBundle();

			// The game stays paused through the download and building, until Done resumes it.
			PauseHandler.Pause();
		}

        void LoadVisitorBundle()
        {
            // The handler is attached before the download is queued, so it is in place when the
            // bundle reports.
            AssetBundleDownloader.main.AssetsDownloaded += OnAssetsDownloaded;
            AssetBundleDownloader.main.QueueBundleDownload<GameObject>(AssetBundlesConfig.GetAssetBundleUrl("visitors"), false, "visitors");
        }

        private void OnAssetsDownloaded(UnityEngine.Object[] prefabs, object dTag)
        {
            // AssetsDownloaded can report other bundles, so any tag that is not the string
            // "visitors" is ignored and the handler stays subscribed.
            string tag = dTag as string;
            if (tag == null)
                return;
            if (!tag.Equals("visitors"))
                return;

            // Unsubscribes on the first matching download, so the kitchen and LevelController are
            // built once per Init.
            AssetBundleDownloader.main.AssetsDownloaded -= OnAssetsDownloaded;

            Debug.Log("Visitors Asset Bundle downloaded, prefabs " + prefabs.Length);

            visitorsPrefabs = new List<GameObject>(prefabs.Length);

            for (int i = 0; i < prefabs.Length; i++)
                visitorsPrefabs.Add(prefabs[i] as GameObject);

            _HasNewUpgrade = Profile.main.HasNewUpgradesForKicthen(_currentKicthen.uniqueID);

            new KitchenBuilder(_currentKicthen).BuildKitchen();
            gameObject.AddComponent<LevelController>().InitLevel(this);
        }
  
		/// <summary>
		/// Builds the kicthen objects.
		/// </summary>
		/// <param name="level">Level.</param>
		/// <returns>The kicthen objects.</returns>
		public ILevelObjects BuildKicthenObjects(IDLevel level, bool isLowSkillConfig)
		{
            Debug.Log("Is using low skill config=" + isLowSkillConfig);

			DLevelQueue queSettings;
            DWeights weights;
            if (isLowSkillConfig)
            {
                // Low-skill play reads the same level id from the separate low-skill queue and
                // weight tables.
                queSettings = Core.Data.DataManager.Data.ById<LowSkillDLevelQueue>(level.UniqueID);
                weights = Core.Data.DataManager.Data.ById<LowSkillDWeights>(level.UniqueID);
            }
            else
            {
                queSettings = Core.Data.DataManager.Data.ById<DLevelQueue>(level.UniqueID);
                weights = Core.Data.DataManager.Data.ById<DWeights>(level.UniqueID);
            }

            var visitorSpawnerSettings = Core.Data.DataManager.Data.First<VisitorSettings>();

			DKitchenJson kitchenData = DataManager.Data.ById<DKitchenJson>(level.KitchenID);
			
			PrepareView(level);

			var goal = LevelGoal.GetLevelGoal(level.LevelGoal, kitchenData);

            // A visitor-count counter takes its booster parameter from MoreVisitors; every other
            // counter type uses MoreTime.
            var boosterData = GetBoosterDataForCounter(level.LevelCounter.Type);
			
			var counter = LevelCounter.GetLevelCounter(level.LevelCounter, (int)boosterData.ParamBooster);
			var metrica = new MetricaLevelData(level, _currentKicthen);
			var coins = goal.GetMoneyCounter();
			var analytics = new FBLevelAnalyticsData(_currentKicthen.uniqueID);
            ComboCounter combo = BuildComboCounter(kitchenData, metrica.comboData);

            LevelSoundsEffect soundEffect = BuildSoundEffect(_currentKicthen, level.LevelGoal, _HasNewUpgrade);

            // BuildVisitors runs before the spawners are built, and it sets the static
            // Visitor.MoveSpeed on the way.
            ISpawner spawners = CreateSpawners(BuildVisitors(queSettings, visitorSpawnerSettings), visitorSpawnerSettings, level, queSettings, weights);

            var levelConditions = GetLevelConditions(level.Conditions);
			return new LevelHelpers
			{
                LevelGoal = goal,
                Counter = counter,
                Metrica = metrica,
                MoneyCounter = coins,
                FbAnalytics = analytics,
                View = hud,
                ComboCounter = combo,
                SoundEffect = soundEffect,
                Spawner = spawners,
                LevelCondition = levelConditions
			};
		}

        private DBoostersInfo GetBoosterDataForCounter(CounterType levelCounterType)
        {
            string id = levelCounterType == CounterType.Visitors ? Booster.MoreVisitors.ToString() : Booster.MoreTime.ToString();
            return DataManager.Data.ById<DBoostersInfo>(id);
        }

        private LevelSoundsEffect BuildSoundEffect(KitchenSettings settings, LevelParam<LevelGoalType> goalparam, bool hasNewUpgrades)
        {
            LevelSoundsEffect effectPlayer = gameObject.AddComponent<LevelSoundsEffect>();
            effectPlayer.PrepareKitchenLevel(goalparam, settings.kitchenSoundKey, hasNewUpgrades);
            return effectPlayer;
        }

        private IVisitor[] BuildVisitors(DLevelQueue queSettings, VisitorSettings settings)
        {
            // A configured value of zero or less falls back to the global default. For example,
            // WateOrderTime 0 uses DefaultWaitingTime.
            int waitingTime = queSettings.WateOrderTime <= 0 ? settings.DefaultWaitingTime : queSettings.WateOrderTime;
            float tip = settings.TipAmmount;
            // MoveSpeed is static, so this one level value applies to every visitor.
            Visitor.MoveSpeed = queSettings.VisitorSpeed <= 0 ? settings.DefaultVisitorSpeed : queSettings.VisitorSpeed;

            VisitorsBuilder visitorBuilder = new VisitorsBuilder(visitorsPrefabs);
            return visitorBuilder.Build(waitingTime, tip);
        }

        private ComboCounter BuildComboCounter(DKitchenJson kitchenData, MetricaComboData metricaComboData)
        {
            ComboCounter combo = gameObject.AddComponent<ComboCounter>();
            // Init runs right after AddComponent, which is before Unity calls the component's
            // Start; Start reads the view set here.
            combo.Init(kitchenData.Combo, this.hud, metricaComboData);
            return combo;
        }

        public void PrepareView(IDLevel level)
		{
			SetGoalView(level.LevelGoal);
			SetCounterView(level.LevelCounter);
			// The level number shown comes from the profile's current level, not from the level
			// data.
			hud.LevelNumber = Profile.main.CurrentLevelInfo.CurrentLevelId;
			hud.conditions = level.Conditions;
			
		}

		private void SetCounterView(LevelParam<CounterType> counterParam)
		{
			hud.counter = counterParam.Type;
			hud.counterValue = counterParam.Parameter;
		}

		private void SetGoalView(LevelParam<LevelGoalType> goal)
		{
			hud.goal = goal.Type;
			hud.goalMaxValue = goal.Parameter;
			hud.goalValue = 0;	
		}

		private ISpawner CreateSpawners(IVisitor[] visitors, VisitorSettings settings, IDLevel level, DLevelQueue queue, DWeights weights)
		{
			 SpawnerBuilder sb = new SpawnerBuilder(visitors, _currentKicthen.visitorsPack, spawnPointPrefab);
			 return sb.Build(settings, level, queue, weights);
		}

		public List<ILevelCondition> GetLevelConditions(ConditionLevel conditions)
		{
			// Capacity 3 matches the three condition types that GetConditionByType can build.
			List<ILevelCondition> conditionList = new List<ILevelCondition>(3);
			// Loops over every enum value; None passes HasFlag, so it is skipped.
			foreach (ConditionLevel level in Enum.GetValues(typeof(ConditionLevel)))
			{
				if (level != ConditionLevel.None && conditions.HasFlag(level))
				{
					conditionList.Add(GetConditionByType(level));
				}
			}

			return conditionList;
		}

		ILevelCondition GetConditionByType(ConditionLevel conditions)
		{
			switch (conditions)
			{
				case ConditionLevel.Spoiled:
					return new SpoiledLevelCondition();
				case ConditionLevel.Dissapointed:
					return new DissapointedLevelCondition();
				case ConditionLevel.RemoveToTrash:
					return new RemovedLevelCondition();
			}

			// Any enum value other than the three handled cases throws, so a new ConditionLevel
			// flag needs its own case here.
			throw new ArgumentOutOfRangeException(nameof(conditions), conditions, null);
		}

		public void Done()
		{
			PauseHandler.Resume();
            // The pause is released before the tutorial check, so a tutorial starts against a
            // running game.
            TutorialController.main.TryShowNextIndependentTutorial();
			IsFinishBuildScene = true;
		}
	}
}
