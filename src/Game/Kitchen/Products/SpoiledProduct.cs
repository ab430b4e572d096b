using System;
using Game.Kitchen.Core;

namespace Game.Kitchen.Products 
{
	/// <summary>
	/// Represents a product that has been spoiled.
	/// </summary>
	public class SpoiledProduct : IProduct
	{
		public string uniqueId
		{
			get { return String.Empty; }
		}
	}
}
