/*
 * Base asset for products whose uniqueId is the asset's name, so renaming an asset changes its id.
 */
using UnityEngine;
using Game.Kitchen.Core;

namespace Game.Kitchen.Products
{
	public abstract class ScriptableProduct : ScriptableObject, IProduct
	{
		public string uniqueId { get { return name; } }
		
		[Tooltip("Specifies the scale of the product animation inside visitor bubbles.")]
		public float productBubleScale = 1.0f;
	}
}
