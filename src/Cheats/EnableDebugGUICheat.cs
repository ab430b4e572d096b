/*
 * Cheat component derived from BaseCheatScript that holds an Inspector-assigned UI Toggle.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Cheats
{
    public class EnableDebugGUICheat : BaseCheatScript
    {
        [SerializeField] private Toggle togle;
        
    }
}
