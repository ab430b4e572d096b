// Stands in for spine-unity's SkeletonRenderer and SkeletonAnimation components: the skeleton built from a
// SkeletonDataAsset, and its AnimationState advanced every frame by the component's Update. No mesh is generated
// (nothing is drawn here); LateUpdate, where the real renderer builds the mesh, does nothing.
using System;
using UnityEngine;

namespace Spine.Unity
{
    [RequireComponent(typeof(MeshRenderer))]
    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;
        public bool clearStateOnDisable;

        [NonSerialized] public Skeleton skeleton;
        [NonSerialized] public bool valid;

        public Skeleton Skeleton
        {
            get
            {
                Initialize(false);
                return skeleton;
            }
        }

        /// <summary>
        /// Adds the component to the object, gives it the asset and initializes it (its Awake already ran, before
        /// the asset was set).
        /// </summary>
        public static T AddSpineComponent<T>(GameObject gameObject, SkeletonDataAsset skeletonDataAsset) where T : SkeletonRenderer
        {
            var component = gameObject.AddComponent<T>();
            if (skeletonDataAsset != null)
            {
                component.skeletonDataAsset = skeletonDataAsset;
                component.Initialize(false);
            }
            return component;
        }

        public virtual void Awake()
        {
            Initialize(false);
        }

        /// <summary>
        /// Builds the skeleton from the asset, with the initial skin. Does nothing when already built and not
        /// overwriting. Without an asset the component stays invalid (no skeleton), as in the real runtime.
        /// </summary>
        public virtual void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            valid = false;
            skeleton = null;
            if (skeletonDataAsset == null) return;
            skeleton = new Skeleton(skeletonDataAsset.GetSkeletonData(false));
            skeleton.SetSkin(initialSkinName);
            valid = true;
        }

        public virtual void ClearState()
        {
            if (skeleton != null) skeleton.SetToSetupPose();
        }

        /// <summary>The real renderer builds its mesh here; nothing is drawn in this stand-in.</summary>
        public virtual void LateUpdate()
        {
        }

        protected virtual void OnDisable()
        {
            if (clearStateOnDisable && valid) ClearState();
        }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        [NonSerialized] public AnimationState state;

        /// <summary>Whether AnimationName sets a looping animation.</summary>
        public bool loop;

        /// <summary>Multiplies the delta this component advances its state by.</summary>
        public float timeScale = 1f;

        [SerializeField] private string _animationName;

        // The engine's Update message (the engine stand-in sends it to the parameterless Update, not to the public
        // Update(float) overload below).
        private void Update()
        {
            Update(Time.deltaTime);
        }

        /// <summary>Advances the state by deltaTime * timeScale. Called with 0 to apply a new animation at once.</summary>
        public void Update(float deltaTime)
        {
            if (!valid || state == null) return;
            state.Update(deltaTime * timeScale);
        }

        public AnimationState AnimationState
        {
            get
            {
                Initialize(false);
                return state;
            }
        }

        /// <summary>
        /// The name of the animation on track 0. Setting it sets that animation on track 0, looping when the loop
        /// field says so; setting null or empty clears track 0. Setting the name that already plays (with the same
        /// looping) leaves it playing.
        /// </summary>
        public string AnimationName
        {
            get
            {
                if (!valid || state == null) return _animationName;
                var entry = state.GetCurrent(0);
                return entry == null ? null : entry.animation.name;
            }
            set
            {
                Initialize(false);
                if (valid && state != null && !string.IsNullOrEmpty(value))
                {
                    var current = state.GetCurrent(0);
                    if (current != null && current.animation.name == value && current.loop == loop)
                    {
                        _animationName = value;
                        return;
                    }
                }
                _animationName = value;
                if (!valid || state == null) return;
                if (string.IsNullOrEmpty(value))
                {
                    state.ClearTrack(0);
                }
                else if (skeleton.data.FindAnimation(value) != null)
                {
                    state.SetAnimation(0, value, loop);
                }
            }
        }

        /// <summary>A new GameObject with a SkeletonAnimation on it, built from the asset.</summary>
        public static SkeletonAnimation NewSkeletonAnimationGameObject(SkeletonDataAsset skeletonDataAsset)
        {
            return AddSpineComponent<SkeletonAnimation>(new GameObject("New Spine GameObject"), skeletonDataAsset);
        }

        /// <summary>Builds the skeleton and a fresh AnimationState; the serialized AnimationName starts on track 0.</summary>
        public override void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            base.Initialize(overwrite);
            state = null;
            if (!valid) return;
            state = new AnimationState(skeleton.data);
            if (!string.IsNullOrEmpty(_animationName) && skeleton.data.FindAnimation(_animationName) != null)
            {
                state.SetAnimation(0, _animationName, loop);
                Update(0f);
            }
        }

        public override void ClearState()
        {
            base.ClearState();
            if (state != null) state.ClearTracks();
        }
    }

    /// <summary>The real runtime's mesh builder; only named as a type (the in-tree MeshGeneratorBuffers).</summary>
    public class MeshGenerator
    {
    }

    public static class SkeletonExtensions
    {
        public static void SetColor(this Skeleton skeleton, Color color)
        {
            skeleton.r = color.r;
            skeleton.g = color.g;
            skeleton.b = color.b;
            skeleton.a = color.a;
        }

        public static Color GetColor(this Skeleton skeleton)
        {
            return new Color(skeleton.r, skeleton.g, skeleton.b, skeleton.a);
        }
    }
}
