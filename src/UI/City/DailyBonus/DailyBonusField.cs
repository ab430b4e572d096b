using Game.Rewards;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace UI.City.DailyBonus
{
	/// <summary>
	/// One bonus field.
	/// </summary>
	public class DailyBonusField : MonoBehaviour
	{
		[Tooltip("The image of the daily bonus.")]
		[SerializeField] private Image dailyBonusIcon;

		[Tooltip("The amount of the coins daily bonus. Located under the icon.")]
		[SerializeField] private TextMeshProUGUI dailyBonusCoinsAmount;

		[Tooltip("The amount of the boosters daily bonus. Located on the side of the icon. Has format x{0}.")]
		[SerializeField] private TextMeshProUGUI dailyBonusBoostersAmount;

		[Tooltip("The gameobject of the glow image.")]
		[SerializeField] private GameObject glow;
        
		public RectTransform iconRect { get { return dailyBonusIcon.rectTransform; } }
        private bool _isBooster;
        private int _bonusAmount; 

		public void SetGlowActive(bool isActive)
		{
			glow.SetActive(isActive);
		}


		/// <summary>
		/// Sets the image by sprite.
		/// </summary>
		/// <param name="sprite">The sprite for the icon.</param>
		public void SetImage(Sprite sprite)
		{
			dailyBonusIcon.sprite = sprite;
		}

		/// <summary>
		/// Sets the amount field by type, eg.: booster or usual.
		/// </summary>
		/// <param name="reward">Data with reward info.</param>
		public void SetAmountFieldActive(DReward reward)
		{
            // Booster amounts go to the side label with an "x" prefix; everything else goes under
            // the icon.
            _isBooster = reward.type == RewardType.Booster;
            _bonusAmount = reward.amount;
			
			dailyBonusBoostersAmount.gameObject.SetActive(_isBooster);
			dailyBonusCoinsAmount.gameObject.SetActive(!_isBooster);
			SetAmountText(_bonusAmount);
		}

		private void SetAmountText(int amount)
		{
			if (_isBooster)
				dailyBonusBoostersAmount.text = "x" + amount;
			else
				dailyBonusCoinsAmount.text = amount.ToString();
		}

		/// <summary>
		/// Uses the amount stored by SetAmountFieldActive; before that call the base is zero.
		/// </summary>
		public void UpdateAmountInUI(int mult)
		{
			SetAmountText(_bonusAmount * mult);
		}
	}
}
