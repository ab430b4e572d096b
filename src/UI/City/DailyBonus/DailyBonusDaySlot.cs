using Core;
using System.Collections.Generic;
using Game.DailyBonus;
using Game.Rewards;
using UnityEngine;
using UnityEngine.UI;

namespace UI.City.DailyBonus
{
	/// <summary>
	/// This class visualize day slot in daily bonus popup. It creates one bonus field for every reward of the day
	/// and puts a plus image between them.
	/// 
	/// Days has three form:
	///     1. Past, without checkmark and glow
	///     2. Active, with checkmark and glow on all fields
	///     3. Locked, with locked image
	/// </summary>
	public class DailyBonusDaySlot : MonoBehaviour
	{
		[Tooltip("The locked image for the day.")]
		public GameObject lockedImage;

		[Tooltip("The checkmark for the active day.")]
		public GameObject checkmark;

		[Tooltip("The parent object for all bonus fields.")]
		public Transform bonusParent;
        private DailyBonusField[] bonusFields;
        private readonly List<GameObject> _plusObjects = new List<GameObject>();

        /// <summary>
        /// Set after the amounts are multiplied, so the next InitDayUI rebuilds the fields from
        /// data instead of keeping doubled text.
        /// </summary>
        private bool _forceReInit = false;
		/// <summary>
		/// Returns yes if UI for given day was created already.
		/// </summary>
		public bool isInitialized { 
			get { return !_forceReInit && bonusFields != null && bonusFields.Length > 0; }
		}
		
		/// <summary>
		/// Returns new copies of each icon under the same parent, leaving the slot's own icons in
		/// place; the caller owns the copies.
		/// </summary>
		public RectTransform[] GetIconsForAnimation()
		{
			var icons = new RectTransform[bonusFields.Length];
            for (var i = 0 ; i < bonusFields.Length; i++)
			{
				var targetTransform = bonusFields[i].iconRect;
				icons[i] = Instantiate(targetTransform, targetTransform.position, targetTransform.rotation, targetTransform.parent);
				// Copies the size explicitly so the copy matches the source icon.
				icons[i].sizeDelta = targetTransform.sizeDelta;
			}

			return icons;
		}

		/// <summary>
		/// Inits the UI for given day.
		/// </summary>
		/// <param name="data">Data with bonuses for given day.</param>
		/// <param name="bonusFieldPrefab">Bonus field prefab.</param>
		/// <param name="plusObjectPrefab">Plus object prefab.</param>
		public void InitDayUI(DDailyBonus data, DailyBonusField bonusFieldPrefab, GameObject plusObjectPrefab)
		{
			var rewardAmount = data.reward.Count;
			// The bonus fields and plus images from the previous build are destroyed.
			if (_forceReInit)
				ClearBonusFields(bonusFields.Length);
			
			_forceReInit = false;
			bonusFields = new DailyBonusField[rewardAmount];
			
			for (var i = 0; i < data.reward.Count; i++) 
			{
				// Here we create new buns field for given day.
				bonusFields[i] = Instantiate(bonusFieldPrefab, bonusParent);

				// Get bonus icon and set it to field.
				var bonusIcon = GetBonusSprite(data.reward[i].subType);
				bonusFields[i].SetImage(bonusIcon);

				// If it is a booster or usual etc., then we set different visual for amount.
				bonusFields[i].SetAmountFieldActive(data.reward[i]);

				// Put a plus between rewards.
				if (i < rewardAmount - 1)
					_plusObjects.Add(Instantiate(plusObjectPrefab, bonusParent));
			}
		}

		private void ClearBonusFields(int rewardsAmount)
		{
			for (var i = 0; i < rewardsAmount; i++)
			{
				Destroy(bonusFields[i].gameObject);
			}

			foreach (var plus in _plusObjects)
			{
				Destroy(plus);
			}
			_plusObjects.Clear();
		}

		/// <summary>
		/// Gets the icon sprite for bonus.
		/// </summary>
		/// <returns>The bonus icon.</returns>
		/// <param name="subType">Bonus type from config.</param>
		private Sprite GetBonusSprite (string subType)
		{
			return Singleton<IconsCollectionProvider>.main.GetIcon (IconsCollectionProvider.IconType.DailyBonus, subType);
		}


		/// <summary>
		/// Set day as past, eg. for current, the player already took a bonus.
		/// </summary>
		public void SetAsPastDay()
		{
			lockedImage.SetActive(false);
			checkmark.SetActive(false);

			// Throws if the slot has not been initialised, since bonusFields is still null.
			foreach (var field in bonusFields)
			{
				field.SetGlowActive(false);
			}
		}

		/// <summary>
		/// Sets the day as active, when the player coul take daily bonus.
		/// </summary>
		public void SetAsActiveDay()
		{
			lockedImage.SetActive(false);
			checkmark.SetActive(true);
			foreach (var field in bonusFields)
			{
				field.SetGlowActive(true);
			}
		}

		/// <summary>
		/// Sets the day as locked, when the player didn't reach this date yet.
		/// </summary>
		public void SetAsLockedDay()
		{
			// Glow and fields are left untouched, so a locked day keeps whatever glow it had
			// before.
			lockedImage.SetActive(true);
			checkmark.SetActive(false);
		}


		/// <summary>
		/// Multiplies the stored base amount, so calling this twice with 2 shows double, not
		/// quadruple.
		/// </summary>
		public void UpdateAmountInUI(int mult)
		{
			for (var i = 0 ; i < bonusFields.Length; i++)
			{
				bonusFields[i].UpdateAmountInUI(mult);
			}

			_forceReInit = true;
		}
	}
}
