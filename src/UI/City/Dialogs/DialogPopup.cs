/*
 * Popup that plays a dialog one replica at a time. ShowDialog prepares the portraits and shows the
 * first replica. Each click either finishes the text being typed or moves to the next replica, and
 * after the last replica the popup waits for the task card visualizer before closing. Skipping, or
 * pressing Escape, collects the remaining replicas that carry a task name and passes them to the
 * card visualizer, which closes the popup when done. _waitForClose blocks clicks during these
 * closing sequences and is cleared by ResetOnClose.
 */
using Core.UI;
using Game.Dialogs;
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UI.City.Dialogs
{
    public class DialogPopup : Popup
    {
        [Header("DialogPopup Settings")]
        [Tooltip("Replica text")] [SerializeField] ReplicDialogApearController _replicTeleType;
        [Tooltip("Settings for coin reward visualize")][SerializeField] CoinsHelper _coinsReward;
        [Tooltip("Settings for task card visualize")] [SerializeField] TasksCardVisualizer _tasksCardVisualizer;
        [Tooltip("Dialog actors")] [SerializeField] ActorDialogManager _actorManager;

        [SerializeField] Transform _NameBox = null;
        [SerializeField] GameObject _mainDialogObjects;

        private IDialog _currentDialog;
        private bool _waitForClose;

        /// <summary>
        /// Holds the replicas with task names gathered while skipping; the queue is reused and
        /// cleared on each skip.
        /// </summary>
        private Queue<IReplicaAction> _skipReplics;

        /// <summary>
        /// Also available from the inspector's context menu. The ReplicFinished add accessor
        /// removes a handler before adding it, so running this again does not subscribe
        /// WhenReplickFinishShow twice.
        /// </summary>
        [ContextMenu("Reset State")]
        protected override void InitUI()
        {
            _skipReplics = new Queue<IReplicaAction>(5);
            _actorManager.OnInit();
            _coinsReward.InitAtStart(PopupController.main.effects);
            _tasksCardVisualizer.OnInitUI();
            _replicTeleType.ReplicFinished += WhenReplickFinishShow;
            onClosed += ResetOnClose;
        }


        private void ResetOnClose()
        {
            // Stop(false) kills the typing tween without completing it, so a closed popup raises
            // no finish event.
            _replicTeleType.Stop(false);
            _mainDialogObjects.SetActive(false);
            _waitForClose = false;
            _currentDialog = null;
        }

        /// <summary>
        /// действия при появлении текста реплики
        /// </summary>
        void WhenReplickFinishShow()
        {
            var curreplic = _currentDialog.CurrentReplic;
            if (curreplic == null) return;

            // Coins fly once the full text of a replica flagged to show a reward card has
            // appeared.
            if (curreplic.ShowRewardCard)
            {
                _coinsReward.ResetPosAndScale(true);
                _coinsReward.DoFly();
            }
        }
        
        /// <summary>
        /// показывает диалог, активирует, устанавливает первую реплику и говорящих.
        /// </summary>
        public void ShowDialog(IDialog dialog)
        {
            _mainDialogObjects.SetActive(true);
            // Resetting first empties the actor map, so PrepareActors can register IDs that the
            // previous dialog also used.
            _actorManager.ResetActors();
            this._currentDialog = dialog;

            _actorManager.PrepareActors(dialog.dialogDataForUI);
            ShowReplic(_currentDialog.CurrentReplic);
        }

        void ShowReplic(IDialogReplic replic)
        {
            // The speaker is set before the text starts typing, and the card visualizer is told
            // about every replica shown.
            _actorManager.SetCurrentActor(replic.ActorNameID, _NameBox);
            _replicTeleType.SetTextID(replic.ReplicTextID);
            _tasksCardVisualizer.NextReplic(replic);
        }

        /// <summary>
        /// Скипает весь диалог
        /// </summary>
        public void SkipDialog()
        {
            _skipReplics.Clear();
            if (!_replicTeleType.IsReplicFinished)
            {
                _replicTeleType.Stop(false);
            }
            
            // NextReplic advances before the first check, so the replica on screen is not queued;
            // only later replicas with a task name are.
            while (_currentDialog.NextReplic())
            {
                var current = _currentDialog.CurrentReplic;
                if (!string.IsNullOrEmpty(current.TaskName))
                {
                    _skipReplics.Enqueue(current);
                }
            }

            _mainDialogObjects.SetActive(false);
            _waitForClose = true;
            // Clicks are already blocked by _waitForClose; Close runs as the visualizer's callback
            // after the queued cards.
            StartCoroutine(_tasksCardVisualizer.ShowCards(_skipReplics, Close));
        }

        public void OnClickHandler()
        {
            if (_waitForClose)
            {
                return;
            }

            // A click during typing completes the text and the current card; the next click
            // advances.
            if (!_replicTeleType.IsReplicFinished)
            {
                DoClickWhenReplickNotFineshed();
                return;
            }
            DoClickWhenReplickShown();
        }
        
        private void DoClickWhenReplickShown()
        {
            if (_currentDialog.NextReplic())
            {
                ShowReplic(_currentDialog.CurrentReplic);
                return;
            }
            // Null tells the card visualizer that the dialog has ended, before the wait for its
            // cards to finish.
            _tasksCardVisualizer.NextReplic(null);
            StartCoroutine(WaitCardVisualizeAndClose());
        }

        private void DoClickWhenReplickNotFineshed()
        {
            _replicTeleType.Stop(true);
            if (_tasksCardVisualizer.IsPlaying)
            {
                _tasksCardVisualizer.FinishCurrentCard();
            }
        }

        /// <summary>
        /// Checks once per frame until the card visualizer stops playing, then closes.
        /// </summary>
        private IEnumerator WaitCardVisualizeAndClose()
        {
            _waitForClose = true;
            while (_tasksCardVisualizer.IsPlaying)
            {
                yield return null;
            }
            Close();
        }

        public override void OnEscapeButton()
        {
            SkipDialog();
        }
    }
}
