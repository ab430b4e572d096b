/*
 * Contract for a component that exposes its Spine AnimationState read-only.
 */
using Spine;
using UnityEngine;
namespace Spine.Unity
{
	public interface IAnimationStateComponent
	{
		AnimationState AnimationState { get; }
	}
}
