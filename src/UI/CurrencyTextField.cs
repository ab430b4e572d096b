/*
 * Shows an amount next to one of two currency icons: Initialize turns on the coin icon or the
 * crystal icon to match the currency type, then writes the amount through the inherited SetText.
 */
using Game.Profiles;
using TMPro;
using UnityEngine;

namespace UI
{
    public class CurrencyTextField : IconTextField
    {
        [SerializeField] private GameObject coinsIcon;

        [SerializeField] private GameObject crystalIcon;

        public void Initialize(Currency type, string amountString)
        {
            // A currency other than Coins or Gem leaves both icons hidden.
            coinsIcon.SetActive(type == Currency.Coins);
            crystalIcon.SetActive(type == Currency.Gem);

            SetText(amountString);
        }
    }
}
