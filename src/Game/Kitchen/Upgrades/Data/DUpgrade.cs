/*
 * One row of the DUpgrades JSON config, describing a single level of a named upgrade in a kitchen.
 * Each field is bound to the JSON key named in its attribute.
 */
using GameKit.Data;
using Game.Profiles;
using Core.Data;
using Newtonsoft.Json;
using UnityEngine;

namespace Game.Kitchen.Upgrades.Data
{
	[System.Serializable]
	[JsonConfig("DUpgrades")]
	public class DUpgrade : IDataObject
	{
		[JsonProperty("ID")] string _id;	
		[JsonIgnore] public string UniqueID { get { return _id; } set { _id = value; } }

		[JsonProperty("price")] public int price;
		[JsonProperty("productPrice")] public int productPrice;
		[JsonProperty("cookingTime")] public float cookingTime;
		[JsonProperty("quantity")] public int quantity;
		
		[JsonProperty("name")] public string name { get; private set; }
		[JsonProperty("level")] public int level { get; private set; }
		[JsonProperty("kitchenName")] public string kitchenName { get; private set; }
		/// <summary>
		/// Compared as a level id through IsPassLockLevel, as recommendedLevel is.
		/// </summary>
		[JsonProperty("lockLevel")] public string lockLevel { get; private set; }
		[JsonProperty("spoiledTime")] public int spoiledTime { get; private set; }
		[JsonProperty("icon")] public string icon { get; private set; }
		/// <summary>
		/// A value of -1 keeps the upgrade out of the list built by
		/// UpgradesController.GetUpgradesUI.
		/// </summary>
		[JsonProperty("slotNumber")] public int slotNumber { get; private set; }
		[JsonProperty("recommendedLevel")] public string recommendedLevel { get; private set; }
	}
}
