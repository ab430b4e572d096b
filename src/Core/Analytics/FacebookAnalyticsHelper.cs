/*
 * Reports game events to the Facebook app-events SDK: level start, success and failure, quest
 * progress, and in-app purchases. A singleton that survives scene loads starts the SDK on Awake
 * and again on every resume. Each reporting method quietly drops its event while FB.IsInitialized
 * is false. A GameSessionTime object is registered with PauseHandler and advanced every frame, and
 * it supplies the session duration sent with level results. The caller fills an
 * FBLevelAnalyticsData during a level and passes it to LevelSucceed or LevelFailed. Those methods
 * add the kitchen's upgrade levels, which are read from GameState and Profile.
 */
using System.Collections.Generic;
using Facebook.Unity;
using Game.Kitchen.Upgrades;
using Game.Boosters;
using UnityEngine;
using UnityEngine.Purchasing;
using System;
using Game;
using Game.Profiles;
using Game.Kitchen;
using System.Text;

namespace Core.Analytics
{
    public class FacebookAnalyticsManager : Singleton<FacebookAnalyticsManager>
    {
        /// <summary>
        /// Session clock reported as gameSessionTime with level results. It is registered with
        /// PauseHandler in Awake and unregistered in OnDestroy, and Update advances it by
        /// Time.deltaTime every frame.
        /// </summary>
        GameSessionTime gameSessionTime;

        protected override void Awake()
        {
            base.Awake();
            // Keeping the object across scene loads stops the session clock from restarting when
            // the level scene changes.
            DontDestroyOnLoad(gameObject);
            gameSessionTime = new GameSessionTime();
            PauseHandler.RegisterPausable(gameSessionTime);
            ActivateApp();
        }

        protected override void OnDestroy()
        {
            PauseHandler.UnregisterPausable(gameSessionTime);
        }

        /// <summary>
        /// Only a resume (pause == false) triggers activation again. Going to the background logs
        /// nothing here.
        /// </summary>
        private void OnApplicationPause(bool pause)
        {
            if (!pause)
            {
                ActivateApp();
            }
        }

        /// <summary>
        /// If the SDK is not ready, ActivateApp is passed as the Init callback, so activation is
        /// logged only after initialization finishes rather than being lost.
        /// </summary>
        private void ActivateApp()
        {
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
            }
            else
            {
                FB.Init(FB.ActivateApp);
            }
        }

        private void Update()
        {
            gameSessionTime.Update(Time.deltaTime);
        }

        /// <summary>
        /// Unlike the level result events, this event carries only the level number and no session
        /// or booster data.
        /// </summary>
        public void LevelStarted(string levelNumber)
        {
            if (FB.IsInitialized)
            {
                var eventParams = new Dictionary<string, object>();
                eventParams["levelNumber"] = levelNumber;
                FB.LogAppEvent("LevelStarted", parameters: eventParams);       
            }
        }

        public void LevelSucceed(FBLevelAnalyticsData levelData)
        {
            if (FB.IsInitialized)
            {
                var eventParams = GetCommonLevelParameters(levelData);
                FB.LogAppEvent("LevelSucceed", parameters: eventParams);                
            }
        }

        public void LevelFailed(FBLevelAnalyticsData levelData)
        {
            if (FB.IsInitialized)
            {
                var eventParams = GetCommonLevelParameters(levelData);
                eventParams["failCause"] = levelData.failCause;
                // The try count comes from the shared AnalyticsData object, not from levelData, so
                // the caller must keep that value current before reporting a failure.
                eventParams["numberOfTries"] = AnalyticsData.main.numberOfTries;
                FB.LogAppEvent("LevelFailed", parameters: eventParams);               
            }
        }

        public void QuestProgress(string questId)
        {
            if (FB.IsInitialized)
            {
                var eventParams = new Dictionary<string, object>();
                eventParams["questId"] = questId;
                eventParams["levelNumber"] = Profile.main.CurrentLevelInfo.CurrentLevelId;
                FB.LogAppEvent("QuestProgress", parameters: eventParams);
            }
        }

        /// <summary>
        /// Builds the parameter set shared by success and failure events. Booster flags and
        /// counters come from levelData, duration comes from the live session clock, and upgrades
        /// come from GetUpgradesString.
        /// </summary>
        private Dictionary<string, object> GetCommonLevelParameters(FBLevelAnalyticsData levelData)
        {
            return new Dictionary<string, object>
            {
                { "money", levelData.money },
                { "continueBooster", levelData.continueBooster },
                { "neatCookingBooster", levelData.neatCooking },
                { "jazzBandBooster", levelData.jazzBand },
                { "masterChefBooster", levelData.masterChef },
                { "gameSessionTime", gameSessionTime.gameDuration},
                { "upgrades", GetUpgradesString(levelData.kitchenId) },
                { "usefulRemovedCount", levelData.usefulRemovedCount },
                { "usefulTouchesCount", levelData.usefulTouchesCount },
            };
        }

        /// <summary>
        /// Lists every upgrade with a nonzero level for the given kitchen as name:level pairs. For
        /// example, upgrades oven at level 2, fridge at level 0 and table at level 1 give
        /// "oven:2,table:1". An unknown kitchen, or one with no upgraded items, gives an empty
        /// string.
        /// </summary>
        private string GetUpgradesString(string kitchenName)
        {
            var kitchenSettings = GameState.main.GetKitchenSetting(kitchenName);
            if (kitchenSettings != null)
            {
                StringBuilder stringBuilder = new StringBuilder();
                foreach (var upgrade in kitchenSettings.upgradesPack.upgrades)
                {
                    var level = Profile.main.GetUpgradeLevel(upgrade.name, kitchenName);
                    if (level != 0)
                    {
                        stringBuilder.Append(upgrade.name);
                        stringBuilder.Append(":");
                        stringBuilder.Append(level);
                        stringBuilder.Append(",");
                    }
                }
                // Drops the trailing comma left by the loop. The length check keeps an empty
                // builder from having a character removed.
                if (stringBuilder.Length > 0)
                    stringBuilder.Remove(stringBuilder.Length - 1, 1);
                return stringBuilder.ToString();
            }
            
            return string.Empty;
        }
        /// <summary>
        /// Logs a purchase with its price converted to float from the store's localized price. The
        /// ISO currency code is sent both as the LogPurchase argument and inside the parameters,
        /// along with the product id, title, transaction id and receipt.
        /// </summary>
        internal void Purchase(Product purchasedProduct, int num_items)
        {
            if (!FB.IsInitialized)
            {
                return;
            }

            var eventParams = new Dictionary<string, object>
            {
                { "levelNumber", Profile.main.CurrentLevelInfo.CurrentLevelId },
                { AppEventParameterName.ContentID, purchasedProduct.definition.id },
                { "fb_content_title", purchasedProduct.metadata.localizedTitle },
                { AppEventParameterName.Currency, purchasedProduct.metadata.isoCurrencyCode },
                { AppEventParameterName.Description, purchasedProduct.metadata.localizedDescription },
                { AppEventParameterName.NumItems, num_items },
                { "fb_transaction_id", purchasedProduct.transactionID },
                { "fb_receipt_id", purchasedProduct.receipt }
            };

            FB.LogPurchase(Convert.ToSingle(purchasedProduct.metadata.localizedPrice), purchasedProduct.metadata.isoCurrencyCode, eventParams);
        }
    }

    /// <summary>
    /// Per-level accumulator passed to LevelSucceed and LevelFailed. The kitchen id is fixed at
    /// construction, and the caller sets the other fields during play.
    /// </summary>
    public class FBLevelAnalyticsData
    {
        public int money;
        public bool continueBooster;
        public bool neatCooking;
        public bool jazzBand;
        public bool masterChef;

        public string failCause;

        public int usefulRemovedCount;
        public int usefulTouchesCount;

        public FBLevelAnalyticsData(string kitchenId)
        {
            this.kitchenId = kitchenId;
        }

        public string kitchenId { get; private set; }

        /// <summary>
        /// Clears booster flags and touch counters between attempts. money and failCause are not
        /// cleared and keep their last values.
        /// </summary>
        public void Reset()
        {
            continueBooster = false;
            neatCooking = false;
            jazzBand = false;
            masterChef = false;
            usefulRemovedCount = 0;
            usefulTouchesCount = 0;
        }

        /// <summary>
        /// Only three boosters map to flags here. Any other booster leaves the data unchanged, and
        /// continueBooster must be set directly by the caller.
        /// </summary>
        public void ApplyBooster(Booster booster)
        {
            switch (booster)
            {
                case Booster.NeatCooking:
                    neatCooking = true;
                    break;
                case Booster.JazzBand:
                    jazzBand = true;
                    break;
                case Booster.MasterChef:
                    masterChef = true;
                    break;
            }
        }
    }
}
