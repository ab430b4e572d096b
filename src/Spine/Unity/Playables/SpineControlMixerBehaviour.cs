/*
 * Delegate type for handlers that receive a single Event.
 */
using UnityEngine;
namespace Spine.Unity.Playables
{
	public delegate void SpineEventDelegate(Event e);
}
