/*
 * Asset for a product that is built up from ingredients. TakeProduct maps an added product to the
 * next product asset through the transitions table, and returns null when that addition is not
 * allowed.
 */
using UnityEngine;
using System.Linq;
using Game.Kitchen.Core;

namespace Game.Kitchen.Products
{
	/// <summary>
	/// Complex product which can be cooked from any products
	/// </summary>
	[CreateAssetMenu(fileName = "new_complex_product", menuName = "Cooking Queen/Products/Complex Product")]
	public class ComplexProduct : ScriptableProduct
	{
		[Tooltip("Used to upgrade the product appearance when adding another ingredients.")]
		public ProductTransition[] transitions;

		[Tooltip("True if the product can be ordered by visitors.")]
		public bool canBeOrdered;

		[Tooltip("Offset inside order Bubble")]
		public Vector2 offset;

		public string animationName
		{
			get { return name; }
		}

		public ComplexProduct TakeProduct(IProduct product)
		{
			// Matching is by uniqueId, so the first transition wins on duplicates. A transition
			// whose useCookedIngredient is false accepts raw and cooked products alike.
			var transition = transitions.FirstOrDefault(t => t.ingredient.uniqueId == product.uniqueId);

			if (transition == null)
			{
				return null;
			}
			if (transition.useCookedIngredient && !(product is CookedProduct))
			{
				return null;
			}
			return transition.resultProduct;
		}
	}
}
