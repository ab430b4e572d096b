using Core.Data.Levels;
using Game;
using Game.Kitchen;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Cheats
{
    /// <summary>
	/// Select level dialog.
	/// </summary>
	public class SelectLevelDialog : MonoBehaviour
    {

    }
}
