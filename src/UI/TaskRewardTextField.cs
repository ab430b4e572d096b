using Game.Profiles;
using TMPro;
using UnityEngine;

namespace UI
{
    public class TaskRewardTextField : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _amountText;
        [SerializeField]
        private GameObject coinsIcon;
        [SerializeField]
        private GameObject crystalIcon;

        /// <summary>
        /// Active only one icon for ordered reward amount
        /// </summary>
        /// <param name="type"> The reward type </param>
        /// <param name="amountString"> The string of reward amount </param>
        public void Initialize(Currency type, string amountString)
        {
            // Each icon shows only for its own currency, so any other Currency value hides both.
            // The amount text is set in every case.
            coinsIcon.SetActive(type == Currency.Coins);
            crystalIcon.SetActive(type == Currency.Gem);
            _amountText.text = amountString;
        }
    }
}
