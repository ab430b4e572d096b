/*
 * Contract for an animated skeleton: three bone-update events plus read-only Skeleton access.
 */
using UnityEngine;
namespace Spine.Unity
{
	public interface ISkeletonAnimation
	{
		event UpdateBonesDelegate UpdateLocal;
		event UpdateBonesDelegate UpdateWorld;
		event UpdateBonesDelegate UpdateComplete;
		Skeleton Skeleton { get; }
	}
}
