// Stands in for spine-unity's SkeletonGraphic: a skeleton shown as a UI element (a MaskableGraphic), with its
// AnimationState advanced every frame by the component's Update. Nothing is drawn here.
using System;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonGraphic : UnityEngine.UI.MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;

        /// <summary>The animation set on track 0 when the component initializes (none when empty).</summary>
        public string startingAnimation;
        public bool startingLoop;

        /// <summary>Multiplies the delta this component advances its state by.</summary>
        public float timeScale = 1f;

        [NonSerialized] public Skeleton skeleton;
        [NonSerialized] public AnimationState state;

        // The engine's Update message (the engine stand-in sends it to the parameterless Update, not to the public
        // Update(float) overload below).
        private void Update()
        {
            Update(Time.deltaTime);
        }

        /// <summary>Advances the state by deltaTime * timeScale. Called with 0 to apply a new animation at once.</summary>
        public void Update(float deltaTime)
        {
            if (state == null) return;
            state.Update(deltaTime * timeScale);
        }

        public bool IsValid
        {
            get { return skeleton != null && state != null; }
        }

        public Skeleton Skeleton
        {
            get
            {
                Initialize(false);
                return skeleton;
            }
        }

        public AnimationState AnimationState
        {
            get
            {
                Initialize(false);
                return state;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            Initialize(false);
        }

        /// <summary>
        /// Builds the skeleton and a fresh AnimationState from the asset, with the initial skin and the starting
        /// animation. Does nothing when already built and not overwriting; without an asset it stays invalid.
        /// </summary>
        public void Initialize(bool overwrite)
        {
            if (IsValid && !overwrite) return;
            skeleton = null;
            state = null;
            if (skeletonDataAsset == null) return;
            var data = skeletonDataAsset.GetSkeletonData(false);
            skeleton = new Skeleton(data);
            skeleton.SetSkin(initialSkinName);
            state = new AnimationState(data);
            if (!string.IsNullOrEmpty(startingAnimation) && data.FindAnimation(startingAnimation) != null)
            {
                state.SetAnimation(0, startingAnimation, startingLoop);
                Update(0f);
            }
        }
    }
}
