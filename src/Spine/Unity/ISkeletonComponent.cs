/*
 * Contract pairing a Skeleton with its SkeletonDataAsset, both read-only.
 */
using Spine;
using UnityEngine;
namespace Spine.Unity
{
	public interface ISkeletonComponent
	{
		Skeleton Skeleton { get; }
		SkeletonDataAsset SkeletonDataAsset { get; }
	}
}
