/*
 * Plain product value carrying an id and a removable flag, both fixed at construction.
 */
using Game.Kitchen.Core;
using UnityEngine;

namespace Game.Kitchen.Products
{
	/// <summary>
	/// Product used for sending orders.
	/// </summary>
	public class OrderedProduct : IProduct
	{
		private string id;

		public OrderedProduct(string productId, bool isRemovable)
		{
			id = productId;
			this.isRemovable = isRemovable;
		}

		public string uniqueId => id;

		public bool isRemovable { get; private set; }
	}
}
