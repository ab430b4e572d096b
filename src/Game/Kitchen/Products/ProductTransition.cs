/*
 * One row of a ComplexProduct transition table, read by TakeProduct: adding this ingredient turns
 * the base product into resultProduct.
 */
using System;
using UnityEngine;

namespace Game.Kitchen.Products
{
	/// <summary>
	/// Product transition is cell of partly cooked product.
	/// </summary>
	[Serializable]
	public class ProductTransition
	{
		[Tooltip("The ingredient which is added to the base product.")]
		public Ingredient ingredient; 
		
		[Tooltip("Specifies wheather a raw or cooked ingredient can be added.")]
		public bool useCookedIngredient;

		[Tooltip("The product settings to which the base product should be converted after the ingredient has been added.")]
		public ComplexProduct resultProduct;
	}
}
