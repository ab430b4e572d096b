/*
 * Two read-only contracts, one exposing a skeleton component and one exposing a SkeletonDataAsset.
 */
using Spine;
using UnityEngine;
namespace Spine.Unity
{
	public interface IHasSkeletonComponent
	{
		ISkeletonComponent SkeletonComponent { get; }
	}
	public interface IHasSkeletonDataAsset
	{
		SkeletonDataAsset SkeletonDataAsset { get; }
	}
}
