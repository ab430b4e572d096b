/*
 * Page indicator with an active and an inactive look that both show the same page number. Exactly
 * one of the two looks is visible at a time.
 */
using TMPro;
using UnityEngine;

namespace UI.City.Upgrades
{
    public class UpgradesPageNumber : MonoBehaviour
    {
        [SerializeField]
        private GameObject activeState;
        [SerializeField]
        private GameObject inactiveState;

        public void SetNumber(int number)
        {
            // Both looks are given the number so that switching state keeps the number shown.
            activeState.GetComponentInChildren<TextMeshProUGUI>().text = number.ToString();
            inactiveState.GetComponentInChildren<TextMeshProUGUI>().text = number.ToString();
        }
        
        public void SetState(bool active)
        {
            activeState.SetActive(active);
            // Each call shows one look and hides the other.
            inactiveState.SetActive(!active);
        }
    }
}
