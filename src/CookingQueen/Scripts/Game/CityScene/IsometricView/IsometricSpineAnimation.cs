/*
 * Declares an empty MonoBehaviour with no fields or behavior of its own.
 */
namespace CookingQueen.Scripts.Game.CityScene.IsometricView
{
	using Spine.Unity;

	using UnityEngine;

	public class IsometricSpineAnimation : MonoBehaviour
	{
	}
}
