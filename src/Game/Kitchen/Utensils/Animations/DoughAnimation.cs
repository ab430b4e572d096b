/*
 * Animates a ladle carrying dough into a pan as a chain of three Spine stages. MoveTo detaches the
 * object and plays the scoop animation. On its completion a DOTween sequence moves and scales the
 * skeleton to the target while the move animation plays. When that sequence ends the pour
 * animation plays, and on its completion the object is hidden, reparented and OnFinished fires.
 * currentTrack and currentSequence record what is running so OnPause and OnResume can freeze and
 * restore it, and each stage checks isPause as it starts.
 */
using DG.Tweening;
using Game.Kitchen.Core;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace Game.Kitchen.Utensils.Animations
{
    [RequireComponent(typeof(SkeletonAnimation))]
    public class DoughAnimation : ProductTransferAnimation, IPausable
    {
        [Tooltip("Specifies the animation name which should be played when the ladle is scooping dough.")]
        public string scoopAnimationName;
        [Tooltip("Specifies the animation name which should be played when the ladle is moving at the pan.")]
        public string moveAnimationName;
        [Tooltip("Specifies the animation name which should be played when the ladle is pouring dough.")]
        public string pourAnimationName;

        /// <summary>
        /// Captured in Start and restored at each MoveTo, so repeated runs start from the same
        /// spot.
        /// </summary>
        private Vector3 initialPosition;
        private SkeletonAnimation animator;

        private Vector3 targetPosition;
        private Vector3 targetScale;

        /// <summary>
        /// Original parent, restored after pouring because MoveTo unparents the object.
        /// </summary>
        private Transform parent;

        /// <summary>
        /// Time scale to restore on resume; a stage started while paused stores its intended speed
        /// here instead of applying it.
        /// </summary>
        private float beforePauseTimescale;
        private TrackEntry currentTrack;
        private bool isPause;
        private Sequence currentSequence;

        private void Awake()
        {
            animator = GetComponent<SkeletonAnimation>();
            parent = transform.parent;

            // Registration is paired with UnregisterPausable in OnDestroy.
            PauseHandler.RegisterPausable(this);
        }

        private void Start()
        {
            initialPosition = transform.localPosition;
            // Hidden until the first MoveTo.
            animator.gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            PauseHandler.UnregisterPausable(this);
        }

        public override void MoveTo(Vector3 targetPosition, Vector3 targetScale)
        {
            this.targetPosition = targetPosition;
            this.targetScale = targetScale;

            transform.localPosition = initialPosition;
            transform.localScale = Vector3.one;

            // With no parent, localScale equals world scale, so the DOScale target is absolute.
            transform.SetParent(null);

            animator.gameObject.SetActive(true);
            // Initialize(true) rebuilds the skeleton, so each run begins from a fresh state.
            animator.Initialize(true);

            currentTrack = animator.state.SetAnimation(0, scoopAnimationName, false);
            currentTrack.Complete += OnScoopCompleted;

            // Scoop plays at 4x speed; while paused the track is frozen and 4 is stored for
            // resume.
            if (isPause) {
                beforePauseTimescale = 4f;
                currentTrack.timeScale = 0;
            } else {
                currentTrack.timeScale = 4f;
            }
        }

        private void OnScoopCompleted(TrackEntry track)
        {
            currentTrack = animator.state.SetAnimation(0, moveAnimationName, false);
            // Update applies the new animation's first pose immediately.
            animator.Update(Time.deltaTime);

            if (isPause) {
                beforePauseTimescale = 5f;
                currentTrack.timeScale = 0;
            } else {
                currentTrack.timeScale = 5f;
            }

            // Move, then scale, at 0.2 seconds each, so the ladle reaches the pan in 0.4 seconds
            // before pouring.
            currentSequence = DOTween.Sequence();
            currentSequence
                .Append(animator.transform.DOMove(targetPosition, 0.2f))
                .Append(animator.transform.DOScale(targetScale, 0.2f))
                .onComplete += OnMoveCompleted;
            // A new sequence starts playing, so it is paused straight away if a pause is already
            // in effect.
            if (isPause) {
                currentSequence.Pause();
            }
        }

        private void OnMoveCompleted()
        {
            currentTrack = animator.state.SetAnimation(0, pourAnimationName, false);
            currentTrack.Complete += OnPourCompleted;
            animator.Update(Time.deltaTime);
            // Cleared so OnPause and OnResume stop touching the finished sequence.
            currentSequence = null;

            if (isPause) {
                beforePauseTimescale = 5f;
                currentTrack.timeScale = 0;
            } else {
                currentTrack.timeScale = 5f;
            }
        }

        private void OnPourCompleted(TrackEntry track)
        {
            // Cleared so pause callbacks after completion leave the track alone.
            currentTrack = null;

            animator.gameObject.SetActive(false);
            transform.SetParent(parent);
            OnFinished?.Invoke();
        }

        public void OnPause()
        {
            if (currentTrack != null) {
                // Saves the current speed, e.g. 5 during the move stage, so OnResume restores it.
                beforePauseTimescale = currentTrack.timeScale;
                currentTrack.timeScale = 0;
            }

            if (currentSequence != null) {
                currentSequence.Pause();
            }

            isPause = true;
        }

        public void OnResume()
        {
            if (currentTrack != null) {
                currentTrack.timeScale = beforePauseTimescale;
            }

            if (currentSequence != null) {
                currentSequence.Play();
            }

            isPause = false;
        }
    }
}
