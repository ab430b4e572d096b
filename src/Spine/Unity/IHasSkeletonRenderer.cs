/*
 * Contract for a component exposing its SkeletonRenderer through a read-only property.
 */
using Spine;
using UnityEngine;
namespace Spine.Unity
{
	public interface IHasSkeletonRenderer
	{
		SkeletonRenderer SkeletonRenderer { get; }
	}
}
