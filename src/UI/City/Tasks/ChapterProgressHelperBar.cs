/*
 * Sets an image's fill to a progress value from 0 to 1, either at once or as a DOTween fill over
 * _fillTime seconds.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


namespace UI.City.Tasks
{
    [Serializable]
    class ChapterProgressHelperBar
    {
        [Range(0f, 1f)]
        [SerializeField] private float _fillTime = .5f;

        [SerializeField] private Image _chaterProgress;

        public void FillChapterProgress(float progress, bool immidiate)
        {
            if (immidiate)
            {
                _chaterProgress.fillAmount = progress;
                return;
            }

            _chaterProgress.DOFillAmount(progress, _fillTime);
        }
    }
}
