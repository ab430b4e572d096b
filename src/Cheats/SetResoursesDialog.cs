using Core;
using Core.Meta;
using Core.Parameters;
using Core.Storages;
using UnityEngine;
using UnityEngine.UI;

using Game.Kitchen.Upgrades;
using Game.Profiles;
using UnityEngine.SocialPlatforms.GameCenter;

namespace Cheats
{
    /// <summary>
    ///  Set resourse UI dialog.
    /// </summary>
    public class SetResoursesDialog : MonoBehaviour
    {
    }
}
