/*
 * Applies a slot upgrade to matching auto utensils. The utensil's product price is refreshed from
 * the upgrade row, and every slot gets the product, animations and skin prefix of the level's
 * entry. For a newly bought level above 1, a temporary copy of each slot shows the previous level
 * so the old and new animations play together.
 */
using UnityEngine;
using System;
using Game.Kitchen.Upgrades.Data;
using Game.Kitchen.Utensils;
using Game.Kitchen.Products;
using Game.Kitchen.Upgrades.Behaviour;

namespace Game.Kitchen.Upgrades
{
	[System.Serializable]
	public class UtensilSlotUpgradeLevel
	{
		[Tooltip("Used to update the slot skin to show correct animation.")]
		public string skinPrefix;

		[Tooltip("Specifies the animation name which is used when the slot is in the cooking state.")]
		public string cookingStateAnimation;
		
		[Tooltip("Specifies the animation name which is used when the slot is in the full state.")]
		public string fullStateAnimation;

		[Tooltip("The product which is served to visitors at the current upgrade level.")]
		public AutoCookingProduct product;
	}

	[CreateAssetMenu(fileName = "new_utensil_slot_upgrade", menuName = "Cooking Queen/Upgrades/Utensil Slot Upgrade")]
	public class UtensilSlotUpgrade : Upgrade
	{
		[Tooltip("The id of parent utensil.")]
		public string[] utensilsIds;

		[Tooltip("The array of prefabs for various upgrades.")]
		public UtensilSlotUpgradeLevel[] levels;

		/// <summary>
		/// Entries are indexed by level − 1, so DUpgrade levels must lie between 1 and
		/// levels.Length.
		/// </summary>
		public override int totalLevels => levels.Length;

		protected override bool IsMine(Utensil utensil)
		{
			return utensil is AutoUtensil && Array.IndexOf(utensilsIds, utensil.name) != -1;
		}

		public override void ApplyTo(Utensil utensil, DUpgrade gradeDta, bool isNew)
		{
			if (utensil is AutoUtensil && Array.IndexOf(utensilsIds, utensil.name) != -1)
			{
				var autoUtensil = utensil as AutoUtensil;

				ApplyDirtyHackAutoUtensil(utensil, gradeDta);

				for (int i = 0; i < autoUtensil.totalSlots; i++)
				{
					var slot = autoUtensil.GetSlotAt(i);
					SetSlot(slot, gradeDta.level - 1);
					
					if (isNew)
					{
						slot.gameObject.AddComponent<Utensils.Animations.UpgradeAnimation>().PlayNewUpgradeAnimation();
						if(gradeDta.level > 1)
						{
							// The clone shares the slot's position, rotation and parent, and is
							// set to the previous level's entry, e.g. level 3 uses levels[1].
							var copySlot = UnityEngine.Object.Instantiate(slot, slot.transform.position, slot.transform.rotation, slot.transform.parent);
							SetSlot(copySlot, gradeDta.level - 2);
							slot.gameObject.AddComponent<Utensils.Animations.UpgradeAnimation>().PlayNewUpgradeAnimation();
							copySlot.gameObject.AddComponent<Utensils.Animations.UpgradeAnimation>().PlayOldUpgradeAnimation();
							// DestroyImmediate receives the slot component, so Unity removes that
							// component from the clone at once while the clone's GameObject stays.
							UnityEngine.Object.DestroyImmediate(copySlot);
						}
					}
				}
			}
		}

		private void ApplyDirtyHackAutoUtensil(Utensil utensil, DUpgrade gradeDta)
		{
			// Only productPrice comes from the row. cookingTime and quantity are the utensil's
			// current values, passed back unchanged.
			var data = new DUpgrade
			{
				productPrice = gradeDta.productPrice,
				cookingTime = utensil.cookingTime,
				quantity = utensil.totalSlots
			};

			utensil.AplyGradeData(data);
		}

		private void SetSlot(AutoUtensilSlot slot, int level)
		{
			slot.product = levels[level].product;
			slot.SetCookingStateAnimation(levels[level].cookingStateAnimation);
			slot.SetFullStateAnimation(levels[level].fullStateAnimation);
			slot.SetSkinPrefix(levels[level].skinPrefix);
		}
	}
}
