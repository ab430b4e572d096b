/*
 * Booster button that shows one of several states: locked, amount, add-more, in use, or
 * recommended. Sync is the entry point. It applies the locked view and stops, or it shows the
 * stock count and then the in-use flag. The inUse setter reads the count back from the amount
 * label, so the count must be written first. LevelPopup calls Sync for every item and sets inUse
 * again after a click.
 */
using Game.Boosters;
using Game.Profiles;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class SelectableBoosterItem : MonoBehaviour
    {
        [Tooltip("Used to show boosters amount.")]
        [SerializeField] private TextMeshProUGUI amountField;
        [Tooltip("Used to show boosters amount field.")]
        [SerializeField] private GameObject amountIcon;
        [Tooltip("Used to show boosters add field.")]
        [SerializeField] private GameObject addIcon;
        [Tooltip("Used to show boosters in used field.")]
        [SerializeField] private GameObject inUseIcon;
        [Tooltip("Used to show boosters is locked")]
        [SerializeField] private GameObject lockIcon;
        [SerializeField] private GameObject recommendedField;
        
        public Booster BoosterType;

        /// <summary>
        /// Locking hides the amount, add and recommended marks and the button's own Image.
        /// Unlocking turns the in-use icon on until amount and inUse update it.
        /// </summary>
        private bool isLocked
        {
            set
            {
                lockIcon.SetActive(value);
                amountIcon.SetActive(false);
                addIcon.SetActive(false);
                if (recommendedField != null)
                {
                    recommendedField.SetActive(false);
                }
                inUseIcon.SetActive(!value);

                GetComponent<Image>().enabled = !value;
            }
        }

        /// <summary>
        /// A count of 2 shows the amount icon, and a count of 0 or less shows the add icon. The
        /// in-use icon is always hidden here.
        /// </summary>
        private int amount
        {
            set
            {              
                inUseIcon.SetActive(false);

                amountField.text = value.ToString();

                amountIcon.SetActive(value > 0);
                addIcon.SetActive(value <= 0);
            }
        }

        /// <summary>
        /// The count is parsed from the label text, so it fails unless amount already wrote an
        /// integer there. When in use, only the in-use icon is visible.
        /// </summary>
        public bool inUse
        {
            set
            {
                inUseIcon.SetActive(value);

                var amountValue = int.Parse(amountField.text);
                amountIcon.SetActive(!value && amountValue > 0);
                addIcon.SetActive(!value && amountValue <= 0);
            }
        }

        public void Sync(bool inUse, bool isRecommended)
        {
            if (Profile.main.IsBoosterLock(BoosterType))
            {
                isLocked = true;
                return;
            }

            isLocked = false;

            if (recommendedField != null)
            {
                recommendedField.SetActive(isRecommended);
            }
            
            // Order matters: amount fills the label that the inUse setter parses next.
            amount = Profile.main.GetTotalBoostersOf(BoosterType);
            this.inUse = inUse;
        }
    }
}
