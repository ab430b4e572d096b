/*
 * A booster row view: it shows the booster's icon and localized name, then hands itself to the
 * dialog behaviour, which calls either SetAmount or HideAmount through IBoosterItem. The behaviour
 * decides whether an owned count is shown.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Kitchen.BoostersDialogs
{
    public class BoosterItem : MonoBehaviour, IBoosterItem
    {
        [SerializeField]
        Image icon;
        [SerializeField, Tooltip("Used to show the booster name.")]
        TextMeshProUGUI boosterName;
        [SerializeField, Tooltip("Used to show bought boosters amount.")]
        TextMeshProUGUI amount;

        public void Initialize(IBoosterDialogBehaviour behaviour)
        {
            icon.sprite = behaviour.boosterIcon;
            // Localization keys are built as "UI/" plus the behaviour's id, the same scheme
            // BoosterPopup uses.
            boosterName.text = LocalizationManager.GetTranslation($"UI/{behaviour.boosterLocalizedNameId}");
            behaviour.VisualizeBoosterItem(this);
        }

        public void SetAmount(string amountString)
        {
            // Reactivated on every call because an earlier HideAmount may have turned it off.
            amount.gameObject.SetActive(true);
            amount.text = amountString;
        }

        public void HideAmount()
        {
            amount.gameObject.SetActive(false);
        }
    }
}
