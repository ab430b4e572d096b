/*
 * Reveals a localized dialog replica character by character with a linear DOTween tween on
 * maxVisibleCharacters, and raises ReplicFinished when the whole text is visible. A missing
 * translation shows an error line instead and reports the replica as finished at once, so the
 * dialog can still advance.
 */
using Core.Utils;
using DG.Tweening;
using I2.Loc;
using System;
using TMPro;
using UnityEngine;

namespace UI.City.Dialogs
{
    [System.Serializable]
    public class ReplicDialogApearController
    {
        public event Action ReplicFinished
        {
            // Removing before adding keeps each handler subscribed at most once.
            add
            {
                _replickFinishde -= value;
                _replickFinishde += value;
            }
            remove
            {
                _replickFinishde -= value;
            }
        }

        private Action _replickFinishde;

        [Tooltip("Symbols Per Second")] public float speed = 10;
        [SerializeField] TMP_Text _textMeshPro;

        public bool IsReplicFinished { get; private set; }

        Tween _teleType;
        
        
        public void SetTextID(string textID)
        {
            // Any running reveal is killed first, so its completion handler cannot fire for the
            // previous text.
            Stop(false);
            var actorTextForShow = LocalizationManager.GetTranslation("Dialogs/" + textID);
            
            if (string.IsNullOrEmpty(actorTextForShow))
            {
                Debug.LogError($"No Locale for : {textID}");
                _textMeshPro.text = $"No Locale for : {textID}";
                IsReplicFinished = true;
                _replickFinishde?.Invoke();
                return;
            }
            // Placeholders are replaced before the length is taken, so the reveal covers the
            // substituted text.
            actorTextForShow = TextTemplates.FindAndReplace(actorTextForShow);
            _textMeshPro.text = actorTextForShow;
            // Rebuilds the text mesh now instead of at the next render.
            _textMeshPro.ForceMeshUpdate();
            DoTweeenText(actorTextForShow.Length);
        }
        private void DoTweeenText(int totalVisibleCharacters)
        {
            // Duration is characters divided by speed: 50 characters at 10 per second take 5
            // seconds.
            float reveealingTime = totalVisibleCharacters / speed;
            _textMeshPro.maxVisibleCharacters = 0;
            IsReplicFinished = false;
            _teleType = DOTween.To(() => _textMeshPro.maxVisibleCharacters, x => _textMeshPro.maxVisibleCharacters = x, totalVisibleCharacters, reveealingTime)
                .SetEase(Ease.Linear).OnComplete(ReplicjFinishHandler);
        }

        private void ReplicjFinishHandler()
        {
            IsReplicFinished = true;
            _replickFinishde?.Invoke();
        }

        /// <summary>
        /// Passing true completes the tween, which shows all text and runs ReplicjFinishHandler;
        /// false leaves the text partly revealed.
        /// </summary>
        public void Stop(bool showAllText)
        {
            if(_teleType != null)
            _teleType.Kill(showAllText);
        }
    }
}
