using Core;
using Game.Boosters;
using Game.Core.ServiceLocator;
using I2.Loc;
using Manager;
using UI.Kitchen.BoostersDialogs.BoostersFab;
using UI.StoreService;
using UI.StoreService.MetricSender;
using UI.UIEffects;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace UI.City.Store
{
	/// <summary>
	/// Implicit values from zero: Boosters 0, Coins 1, Crystals 2.
	/// </summary>
	public enum StorePageType
	{
		Boosters,
		Coins,
		Crystals
	}
}
