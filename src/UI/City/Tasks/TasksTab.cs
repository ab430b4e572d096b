/*
 * Shows the current chapter's task list in the quest book: the chapter name, a progress bar of
 * completed tasks over total tasks, icons for chapter rewards not yet received, and one field per
 * active task. Completing a task plays a star sequence and then passes the task to
 * OnClickTaskHandler subscribers. The next UpdateUI animates the completed field away and moves
 * the progress bar. It then grants and shows any chapter reward the profile reports, destroys all
 * fields and builds new ones for the active tasks. UI touch is blocked during these sequences and
 * released at the end of TaskReceiveAnimation or StarVisualization.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using Game.Rewards;
using Game.Tasks;
using TMPro;
using UI.UIEffects;
using UnityEngine;
using UnityEngine.UI;

namespace UI.City.Tasks
{
    public class TasksTab : QuestBook.QuestBookTab
    {
        [SerializeField] private TaskField taskFieldPrefab;
        [SerializeField] private Transform taskFieldsParent;
        [SerializeField] private Transform _parentForStarEarnAnimation;
        [SerializeField] [Range(0, 3)]
        private float _hideTaskFiledTime = 2f;
        [SerializeField] private TextMeshProUGUI _chapterName;
        [SerializeField] private Image _chaterProgress;
        /// <summary>
        /// Fields of the tasks currently shown, keyed by task; rebuilt on every update.
        /// </summary>
        private Dictionary<ITask, TaskField> _tasksFields = new Dictionary<ITask, TaskField>(10);
        /// <summary>
        /// Field of the task completed through OnTaskComplete; it is closed with an animation on
        /// the next ClearOldTasks.
        /// </summary>
        private TaskField _taskForClose;
        private Game.Tasks.Data.DChapters _activeChapter;
        /// <summary>
        /// One icon per chapter reward, indexed like _activeChapter.Rewards and the profile's
        /// received flags.
        /// </summary>
        [SerializeField] private Image[] _rewardIcons;

        private Action<ITask> _onClickTask;
        public event Action<ITask> OnClickTaskHandler
        {
            // Removing before adding keeps each handler subscribed at most once.
            add
            {
                _onClickTask -= value;
                _onClickTask += value;
            }

            remove
            {
                _onClickTask -= value;
            }
        }

        public override void Init()
        {
            // Looks up the chapter data for the profile's current chapter ID, then fills the
            // chapter name and progress without animation.
            _activeChapter = Core.Data.DataManager.Data.ById<Game.Tasks.Data.DChapters>(
                Game.Profiles.Profile.main.Chapters.CurrentChapterID);
            UpdateChapterUI(true);
        }

        protected override void UpdateUI(bool needUpdateChapter)
        {
            if (needUpdateChapter)
            {
                Init();
            }
            // Old fields are cleared, with their completion animations, before new ones are
            // created.
            StartCoroutine(ClearOldTasks(OnOldTaskCompleted));
        }

        private void UpdateChapterUI(bool immidiate)
        {
            if(_activeChapter == null)
            {
                Debug.LogError($"FillChapterProgress activeChapter is null");
                return;
            }
            // The localization key is UI/ followed by the chapter's UniqueID in upper case.
            _chapterName.text = I2.Loc.LocalizationManager.GetTranslation($"UI/{_activeChapter.UniqueID.ToUpper()}");
            UpdateChapterProgress(immidiate);
        }

        private void UpdateChapterProgress(bool immidiate)
        {
            // The fill is completed tasks over the chapter's task count: 3 of 12 gives 0.25.
            float finalAmount = (float)Game.Profiles.Profile.main.Chapters.GetChapterProgress(_activeChapter.UniqueID)
                / _activeChapter.TasksCount;

            if (immidiate)
            {
                _chaterProgress.fillAmount = finalAmount;
            }
            else
            {
                _chaterProgress.DOFillAmount(finalAmount, _hideTaskFiledTime);
            }
        }


        private IEnumerator TaskReceiveAnimation(bool showAnim)
        {
            UpdateRewardIcons();
            // With showAnim false, new fields get their final look at once; with true, each scales
            // up from zero over a second, and touch is unblocked only after that second.
            foreach (var newTask in Core.Singleton<Game.GameState>.main.TasksController.GetActiveTasks())
            {
                var taskField = Instantiate(taskFieldPrefab, taskFieldsParent);
                var rt = taskField.transform as RectTransform;
                taskField.SetParentForAnim(_parentForStarEarnAnimation);
                taskField.UpdateUI(newTask, OnTaskComplete, !showAnim);

                // A task reported twice by GetActiveTasks would make Add throw.
                _tasksFields.Add(newTask, taskField);

                if (showAnim)
                {
                    rt.localScale = new Vector2(0, 0);
                    rt.DOScale(Vector3.one, 1);
                    taskField.ShowCompleteBtn();
                }
            }

            if (showAnim)
            {
                yield return new WaitForSeconds(1f);
            }

            Core.UI.PopupController.main.blockUITouch = false;
        }

        private void UpdateRewardIcons()
        {
            if(_activeChapter == null)
            {
                for(int i = 0; i < _rewardIcons.Length; i++) this._rewardIcons[i].gameObject.SetActive(false);
                return;
            }

            // Icon i stays visible only while reward i of the chapter has not been received.
            for (int i = 0; i < _rewardIcons.Length; i++)
            {
                bool rewardIsReceived = Game.Profiles.Profile.main.Chapters.RewardIsReceived(_activeChapter.UniqueID, i);
                _rewardIcons[i].gameObject.SetActive(!rewardIsReceived);
            }
        }

        private void GetChapterReward(DReward chapterReward)
        {
            if (_activeChapter == null)
            {
                Debug.LogError($"GiveChapterReward activeChapter is null");
                return;
            }


            // Currency names are parsed ignoring case and booster names with case; a name not in
            // the enum makes Enum.Parse throw. Gem rewards also send an analytics event, and other
            // reward types grant nothing here.
            switch(chapterReward.type)
            {
                case RewardType.Currency:
                    Game.Profiles.Currency currency = 
                        (Game.Profiles.Currency)Enum.Parse(typeof(Game.Profiles.Currency), chapterReward.subType, true);
                    Game.Profiles.UserResources.main.ChangeCurrencyAmount(currency, chapterReward.amount, false);
                    if(currency == Game.Profiles.Currency.Gem)
                        Core.Analytics.Metrica.MetricaAnalyticsManager.main.SendGetGemsEvent(chapterReward.amount, "chapter_reward");
                break;

                case RewardType.Booster:
                    Game.Boosters.Booster booster = (Game.Boosters.Booster)Enum.Parse(typeof(Game.Boosters.Booster), chapterReward.subType);
                    Game.Profiles.Profile.main.AddBooster(booster, chapterReward.amount);
                break;
            }

        }

        private IEnumerator ChapterRewardVisualization(int chapterRewardIndex)
        {
            // A negative index means no chapter reward is due.
            if (chapterRewardIndex < 0) yield break;

            var chapterReward = _activeChapter.Rewards[chapterRewardIndex];

            // The icon pulses to 1.4 times its size and fades out over the last 0.25 s;
            // OnOldTaskCompleted later restores its scale and alpha.
            _rewardIcons[chapterRewardIndex].rectTransform.DOScale(new Vector3(1.4f, 1.4f, 1.4f), 0.75f).SetEase(Ease.InOutBounce);
            yield return new WaitForSeconds(0.55f);
            _rewardIcons[chapterRewardIndex].DOFade(0, 0.25f);
            yield return new WaitForSeconds(0.25f);
            // The reward is recorded as received in the profile before it is granted.
            Game.Profiles.Profile.main.SetChapterReward(_activeChapter.UniqueID, chapterRewardIndex);
            GetChapterReward(chapterReward);

            // The quest book popup closes and the reward popup is queued with the reward data and
            // the icon's sprite.
            Core.UI.PopupController.main.Close<QuestBook.QuestBookPopup>();
            Core.UI.PopupController.main.AddToQueue<ChapterRewardPopup>("chapterReward")
                                       .UpdateUI(chapterReward, _rewardIcons[chapterRewardIndex].sprite);
        }


        private IEnumerator StarVisualization(ITask activeTask)
        {
            // Touch stays blocked through both one-second steps.
            Core.UI.PopupController.main.blockUITouch = true;
            var taskUi = _tasksFields[activeTask];
            taskUi.GetStarAnimation();
            Notify("COMPLETE_TASK_BUTTON");
            yield return new WaitForSeconds(1f);

            taskUi.PlayEarnTaskAnimation();

            // dec the task price
            CityHUD.CityHud.FakeChangeCurrencyAmount(Game.Profiles.Currency.Stars, -activeTask.StarPrice);

            yield return new WaitForSeconds(1f);
            // Subscribers receive the task only after both animations.
            _onClickTask.Invoke(activeTask);
            Core.UI.PopupController.main.blockUITouch = false;
        }

        private void OnTaskComplete(ITask task)
        {
            // A task that can be completed is kept for closing on the next ClearOldTasks and runs
            // the star sequence first; any other task goes straight to subscribers.
            if (task.CanBeCompleted())
            {
                _taskForClose = _tasksFields[task];
                StartCoroutine(StarVisualization(task));
            }
            else
            {
                _onClickTask.Invoke(task);
            }
        }

        public override void UpdateAlert()
        {
            button.UpdateAlert(Core.Singleton<Game.GameState>.main.TasksController.HasNewTasks);
        }

        private void OnOldTaskCompleted()
        {
            // Reward icons return to full scale and opacity, undoing any earlier reward
            // visualization.
            for (int i = 0; i < _rewardIcons.Length; i++)
            {
                _rewardIcons[i].transform.localScale = Vector3.one;
                _rewardIcons[i].DOFade(1, 0.1f);
            }
            StartCoroutine(TaskReceiveAnimation(false));
            Core.Singleton<Game.GameState>.main.TasksController.SetAllTasksAsReviewed();
        }

        private IEnumerator CloseTaskVisualization()
        {
            bool isDone = false;
            // The progress bar animates from the close animation's first callback; the coroutine
            // waits for its second one.
            _taskForClose.PlayCloseAnimation(_hideTaskFiledTime, () => UpdateChapterUI(false), () => { isDone = true; });
            yield return new WaitUntil(() => isDone);
        }


        private IEnumerator ClearOldTasks(Action onVisualizationDone)
        {
            Core.UI.PopupController.main.blockUITouch = true;
            // The close animation and reward check run only when a task was completed since the
            // last update.
            if (_taskForClose != null)
            {
                yield return CloseTaskVisualization();

                yield return ChapterRewardVisualization(Game.Profiles.Profile.main.Chapters.GetChapterRewardIndex(_activeChapter.UniqueID));
                _taskForClose = null;
            }
            _tasksFields.Clear();
            // Every child of the parent is destroyed, not only the fields in the dictionary.
            foreach (Transform t in taskFieldsParent)
            {
                Destroy(t.gameObject);
            }
            onVisualizationDone?.Invoke();
        }
    }
}
