/*
 * Kitchen level HUD that a level controller drives through write-only properties and popup calls.
 * Most setters forward a value to one of the child bars, and the condition setter also toggles the
 * condition borders and bar. Dialogs open through PopupController under fixed keys, so ClosePause
 * can find the pause popup again by its key. The pause button and app pauses are sent back to the
 * controller given in SetController, and the screen registers with the UI analytics controller for
 * its lifetime.
 */
using Core.UI;
using Game;
using Game.Boosters;
using Game.Data.Levels;
using Game.Levels;
using Game.Profiles;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Kitchen
{
    public class KitchenHUD: MonoBehaviour, ILevelView, IMessageShower
    {
        [Header("HUD Bar Settings")]
        [Tooltip("Used to show the bordres when there is has level conditon.")]
        public Image[] conditionBorders;
        [Tooltip("Used to show bar sprite")] 
        public Image hudBar;
        
        [Header("UI Elements")]
        [Tooltip("Used to show current level number")]
        [SerializeField]
        private TextMeshProUGUI         levelNumberText;
        [Tooltip("Used to show the level goal progress.")]
        public GoalProgressBar          goalBar;
        [Tooltip("Used to show the combo progress.")]
        public ComboBar                 comboBar;
        [Tooltip("Used to show level counter progress.")]
        public CounterBar               counterBar;
        [Tooltip("Used to show level conditions.")]
        public ConditionsBar            conditionsBar;
        [Tooltip("Used to play using of boosters animation at the start of the level.")]
        public BoostersBar              boostersBar;
        [Tooltip("Used to play red screen animation at last 5 sec at timer counter level")]
        [SerializeField]
        private RedScreenLastTimeEffect redScreenEffect;
        
        /// <summary>
        /// Receives pause requests and stays null until SetController is called.
        /// </summary>
        private ILevelViewController controller;

        public void SetController(ILevelViewController controller)
        {
            this.controller = controller;
        }

        public LevelGoalType goal
        {
            set
            {
                goalBar.type = value;
            }
        }

        public ConditionLevel conditions
        {
            set
            {
                // With no condition, the borders and conditions bar are hidden and the HUD bar
                // returns to its sprite's native size. Any other value sets the bar's type and
                // shows the bar and borders.
                if (value == ConditionLevel.None)
                {
                    for (int i = 0; i < conditionBorders.Length; i++)
                    {
                        conditionBorders[i].gameObject.SetActive(false);
                    }
                    conditionsBar.gameObject.SetActive(false);
                    hudBar.SetNativeSize();
                }
                else
                {
                    conditionsBar.type = value;
                    conditionsBar.gameObject.SetActive(true);
                    for (int i = 0; i < conditionBorders.Length; i++)
                    {
                        conditionBorders[i].gameObject.SetActive(true);
                    }
                }
            }
        }

        public CounterType counter
        {
            set
            {
                counterBar.type = value;
            }
        }
       
        public int goalMaxValue
        {
            set
            {
                // Must be set before goalValue, since the goal bar builds its text from the stored
                // maximum.
                goalBar.maxValue = value;
            }
        }

        public int goalValue
        {
            set
            {
                goalBar.value = value;
            }
        }

        public int counterValue
        {
            set
            {
                counterBar.value = value;
            }
        }

        public int comboLevel
        {
            set
            {
                comboBar.level = value;
            }
        }

        public float comboProgress
        {
            set
            {
                comboBar.progress = value;
            }
        }

        public string LevelNumber
        {
            set
            {
                levelNumberText.text = value;
            }
        }

        private void Awake()
        {
            Core.Singleton<Core.Analytics.Metrica.UIAnalyticsController>.main.AddScreen(transform);
            // Makes the red screen effect start off until StartRedScreenAnimation is called.
            redScreenEffect.StopEffect();
        }

        private void OnDestroy()
        {
            // The analytics singleton may already be gone during teardown, so the screen is closed
            // only while it still exists.
            if (Core.Singleton<Core.Analytics.Metrica.UIAnalyticsController>.main != null)
            {
                Core.Singleton<Core.Analytics.Metrica.UIAnalyticsController>.main.CloseScreen(transform);
            }
        }

        public void ShowPause(IPauseDialogBehavior behavior)
        {
            // AddToQueue returns the popup registered under "pause", and ClosePause closes it by
            // the same key.
            PopupController.main.AddToQueue<PausePopup>("pause").UpdateUI(behavior);
        }

        public void ClosePause()
        {
            PopupController.main.Close("pause");
        }

        public void OnPauseButtonClicked()
        {
            controller.Pause();
        }

        private void OnApplicationPause(bool pause)
        {
            // A game that is already paused is not paused a second time.
            if (PauseHandler.IsPaused)
            {
                return;
            }

            if (pause)
            {
                // Only the app going to the background pauses the level. The null check covers a
                // pause that arrives before SetController.
                controller?.Pause();
            }
        }

        public void ShowMessage(string message, string buttonLabelId, System.Action onMessageClosed)
        {
            PopupController.main.AddToQueue<MessagePopup>("message").UpdateUI(message, buttonLabelId, onMessageClosed);
        }

        public void ShowVictoryDialog(int income, bool adsBtnEnable, System.Action<int> OnDialogClosed)
        {
            PopupController.main.AddToQueue<VictoryPopup>("victory").UpdateUI(income, adsBtnEnable, OnDialogClosed);
        }

        public void AnimateBooster(Booster boosterType)
        {
            // Forwards to the boosters bar, which moves the icon into the next free slot.
            boostersBar.AnimateBooster(boosterType);
        }

        public void StartRedScreenAnimation()
        {
            redScreenEffect.StartEffect();
        }

        public void StopRedScreenAnimation()
        {
            redScreenEffect.StopEffect();
        }
    }
}
