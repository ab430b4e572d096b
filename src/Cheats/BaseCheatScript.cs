using UnityEngine;

namespace Cheats
{
    /// <summary>
    /// Base of the debug panel's cheat entries.
    /// </summary>
    public abstract class BaseCheatScript : MonoBehaviour
    {
    }
}
