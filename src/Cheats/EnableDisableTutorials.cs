/*
 * Cheat component derived from BaseCheatScript that holds a UI Toggle assigned in the Inspector.
 */
using Game.Boosters;
using Game.DailyBonus;
using Game.Tutorial;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Cheats
{
    public class EnableDisableTutorials : BaseCheatScript
    {
        [SerializeField] private Toggle togle;
      
    }
}
