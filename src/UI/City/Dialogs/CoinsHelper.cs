/*
 * Controls the coin reward graphic shown in a dialog. At start it records the graphic's parent,
 * local scale and local position, then hides it. It later shows the graphic and flies it through
 * the supplied ITweenEffects. When the flight ends it puts the graphic back and hides it, so each
 * flight starts from the same layout.
 */
using DG.Tweening;
using UI.UIEffects;
using UnityEngine;

namespace UI.City.Dialogs
{
    [System.Serializable]
    class CoinsHelper
    {
        private Vector3 _initialScale;
        private Vector3 _initialPos;
        private Transform myparent;
        [SerializeField] private RectTransform _coinRewardTransform = null;
        [SerializeField] [Range(0.1f, 5)] private float _flyDuration = 1;
        private ITweenEffects flyingtweenFabric;
        /// <summary>
        /// Must be called before the other methods, which rely on the cached parent, transform
        /// values and effects object.
        /// </summary>
        public void InitAtStart(ITweenEffects flyFabric)
        {
            flyingtweenFabric = flyFabric;
            myparent = _coinRewardTransform.parent;
            _initialScale = _coinRewardTransform.localScale;
            _initialPos = _coinRewardTransform.localPosition;
            _coinRewardTransform.gameObject.SetActive(false);
        }

        public void ResetPosAndScale(bool isActive)
        {
            _coinRewardTransform.gameObject.SetActive(isActive);
            // Reparenting comes before restoring the local values, so they are applied relative to
            // the original parent.
            _coinRewardTransform.SetParent(myparent);
            _coinRewardTransform.localScale = _initialScale;
            _coinRewardTransform.localPosition = _initialPos;
        }

        public void DoFly()
        {
            // The completion callback restores the graphic and deactivates it.
            flyingtweenFabric.FlyReward(_coinRewardTransform, FlyingTweenFabric.RewardType.Coins, _flyDuration, () => ResetPosAndScale(false));
        }
    }
}
