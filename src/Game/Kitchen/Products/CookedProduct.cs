using Game.Kitchen.Core;

namespace Game.Kitchen.Products
{
	/// <summary>
	/// Product witch cooked manually in PlayerUtensil
	/// </summary>
	public class CookedProduct : IProduct
	{
		private string id;
		
		public CookedProduct(string productId)
		{
			id = productId;
		}

		public string uniqueId => id;
	}
}
