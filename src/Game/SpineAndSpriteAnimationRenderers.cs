/*
 * Adapts two kinds of animated visuals to one AnimationRenderer interface: a Spine skeleton, and a
 * SpriteRenderer switching between named frames from a fixed Sprite array. Each can test whether
 * another renderer uses the same source, clone itself onto a new GameObject, set sorting, and
 * switch to a named animation. HasAnimation lets callers check a name before ShowAnimation.
 */
using Spine.Unity;
using System.Linq;
using UnityEngine;

namespace Game
{
	public class SpineAnimationRenderer : AnimationRenderer
	{
		private SkeletonAnimation animation;
		private Renderer renderer;

		/// <summary>
		/// The renderer is set up for plain 2D drawing: no light or reflection probes, shadows or
		/// motion vectors.
		/// </summary>
		public SpineAnimationRenderer(SkeletonAnimation animation)
		{
			this.animation = animation;
			renderer = animation.GetComponent<Renderer>();
			renderer.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;
			renderer.motionVectorGenerationMode = MotionVectorGenerationMode.ForceNoMotion;
			renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
			renderer.receiveShadows = false;
			renderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
			
		}

		protected override GameObject gameObject => animation.gameObject;

		/// <summary>
		/// Two Spine renderers count as equal when they share a skeletonDataAsset, whatever
		/// animation or skin each shows.
		/// </summary>
		public override bool EqualsTo(AnimationRenderer animationRenderer) =>
			(animationRenderer is SpineAnimationRenderer) && (animationRenderer as SpineAnimationRenderer).animation.skeletonDataAsset == animation.skeletonDataAsset;

		public override AnimationRenderer Clone()
		{
			// The clone gets a new GameObject built from the same data, with loop, animation name
			// and initial skin copied and the name suffixed "_FLY". Sorting settings are not
			// copied.
			var clone = SkeletonAnimation.NewSkeletonAnimationGameObject(animation.skeletonDataAsset);
			clone.loop = animation.loop;
			clone.AnimationName = animation.AnimationName;
			clone.skeleton.SetSkin(animation.initialSkinName);
			clone.name = gameObject.name + "_FLY";
			return new SpineAnimationRenderer(clone);
		}

		public override void SetSortingLayerName(string name) =>
			renderer.sortingLayerName = name;
		
		public override void SetSortingOrder(int order) =>
			renderer.sortingOrder = order;

		public override bool HasAnimation(string name) =>
			animation.skeleton.Data.FindAnimation(name) != null;
		
		public override void ShowAnimation(string name)
		{
			// Updating with zero time and then running LateUpdate applies the new animation at
			// once, instead of on the next frame.
			animation.AnimationName = name;
			animation.Update(0);
			animation.LateUpdate();
		}
	}
	
	public class SpriteAnimationRenderer : AnimationRenderer
	{
		private Sprite[] animations;
		private SpriteRenderer renderer;

		public SpriteAnimationRenderer(SpriteRenderer renderer, Sprite[] animations)
		{
			if (renderer == null)
				throw new System.NullReferenceException();
			this.renderer = renderer;
			this.animations = animations;
		}

		protected override GameObject gameObject => renderer.gameObject;
		
		public override bool EqualsTo(AnimationRenderer animationRenderer) =>
			(animationRenderer is SpriteAnimationRenderer) && (animationRenderer as SpriteAnimationRenderer).animations == animations;

		public override AnimationRenderer Clone()
		{
			// Only the current sprite is copied; sorting and transform stay at GameObject
			// defaults.
			var clone = new GameObject();
			var clone_renderer = clone.AddComponent<SpriteRenderer>();
			clone_renderer.sprite = renderer.sprite;
			return new SpriteAnimationRenderer(clone_renderer, animations);
		}
		
		public override void SetSortingLayerName(string name) =>
			renderer.sortingLayerName = name;
		
		public override void SetSortingOrder(int order) =>
			renderer.sortingOrder = order;

		public override bool HasAnimation(string name) =>
			animations.Any(a => a.name == name);
		
		public override void ShowAnimation(string name) =>
			renderer.sprite = animations.FirstOrDefault(a => a.name == name);
	}
}
