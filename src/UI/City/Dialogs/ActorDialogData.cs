/*
 * Plain data describing a dialog actor: an id string, a sprite and a kitchen entrance.
 */
using Game.Kitchen;
using UnityEngine;
namespace UI.City.Dialogs
{
	public struct ActorDialogData
	{
		public string ActorID;
		public Sprite ActorSprite;
		public KitchenEntrance Entrance;
	}
}
