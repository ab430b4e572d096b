using Core;
using UnityEngine;
using UnityEngine.UI;

using Game.Kitchen.Upgrades;
using Game.Profiles;

namespace Cheats
{
    /// <summary>
    ///  Set resourse UI dialog.
    /// </summary>
    public class SetResoursesDialog : MonoBehaviour
    {
    }
}
