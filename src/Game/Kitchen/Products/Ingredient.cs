using UnityEngine;

namespace Game.Kitchen.Products
{
	/// <summary>
	/// Ingredients can be used only in PlayerUtensil. Last product in serie of transitions.
	/// </summary>
	[CreateAssetMenu(fileName = "new_ingredient", menuName = "Cooking Queen/Products/Ingredient")]
	public class Ingredient : ScriptableProduct
	{
		
	}
}
