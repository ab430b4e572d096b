/*
 * Names the three store pages: boosters, coins and crystals.
 */
using Core;
using Game.Boosters;
using I2.Loc;
using UI.UIEffects;
using UnityEngine;
using UnityEngine.UI;

namespace UI.City.Store
{
	public enum StorePageType
	{
		Boosters,
		Coins,
		Crystals
	}
}
