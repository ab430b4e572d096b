/*
 * Spine core contracts: IConstraint extends IUpdatable with an Order, and IHasRendererObject
 * exposes an untyped renderer object; two enums name mix directions and mix poses.
 */
using Spine.Unity;
using System.Runtime.InteropServices;
using UnityEngine;
namespace Spine
{
	public interface IUpdatable
	{
		void Update ();
	}
	public interface IConstraint : IUpdatable
	{
		int Order { get; }
	}
	public interface IHasRendererObject
	{
		object RendererObject { get; }
	}
	public enum MixDirection { In, Out }
	public enum MixPose { Setup, Current, CurrentLayered }
}
