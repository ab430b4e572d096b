/*
 * Level popup for retrying a level, which adds the player's remaining attempts to the base
 * display.
 */
using TMPro;
using UnityEngine;

namespace UI.Kitchen
{
    public class RepeatLevelPopup : LevelPopup
    {
        [SerializeField]
        TextMeshProUGUI lifesAmount;

        public override void UpdateUI(ILevelPopupBehavior behaviour)
        {
            base.UpdateUI(behaviour);
            // Refreshed on each UpdateUI call, so the count reflects attempts after any restore.
            lifesAmount.text = Game.Profiles.Profile.main.totalAttempts.ToString();
        }
    }
}
