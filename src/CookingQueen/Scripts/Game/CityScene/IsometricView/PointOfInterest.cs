/*
 * Exposes a serialized string identifier through the read-only ID property.
 */
namespace CookingQueen.Scripts.Game.CityScene.IsometricView
{
	using UnityEngine;

	public class PointOfInterest : MonoBehaviour
	{
		[SerializeField]
		private string _id;

		public string ID { get { return _id; } }
	}
}
