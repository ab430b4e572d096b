/*
 * Cheat component derived from BaseCheatScript that holds a UI Toggle assigned in the Inspector.
 */
using Core;
using Core.Analytics;
using Core.Analytics.CraftOneSignal;
using Core.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Cheats
{
    public class DecreaseAllPushTimes : BaseCheatScript
    {
        [SerializeField] private Toggle togle;
    }
}
