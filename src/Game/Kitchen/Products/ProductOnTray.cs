using System;
using UnityEngine;

namespace Game.Kitchen.Products
{
	/// <summary>
	/// Product on tray relates a product id with a tray instance.
	/// </summary>
	[Serializable]
	public class ProductOnTray
	{
		[Tooltip("The product id wich can be put on the tray instance.")]
		public string productId;
		
		[Tooltip("The product sprite which should be shown when the product is put on the tray instance.")]
		public Sprite productSprite;
	}
}
