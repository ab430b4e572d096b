using UnityEngine;

namespace Game.Kitchen.Products
{
	///<summary>
	/// Product witch cooked automatically in AutoUtensil
	/// </summary>
	[CreateAssetMenu(fileName = "new_cooking_product", menuName = "Cooking Queen/Products/Auto Cooking Product")]
	public class AutoCookingProduct : ScriptableProduct
	{
		/// <summary>
		/// Position of the product inside the order bubble.
		/// </summary>
		[Tooltip("Offset inside order Bubble")]
		public Vector2 offset;
	}
}
