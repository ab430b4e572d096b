/*
 * Declares a MonoBehaviour panel component that defines no fields or methods of its own.
 */
using UnityEngine;
using UnityEngine.UI;

using Core;
using Game;
using Game.Tasks;
using Game.Tasks.Data;
using TMPro;
using Game.Profiles;
using Core.Analytics;
using Core.Utils;
using Game.Levels;
using Core.Analytics.CraftOneSignal;


namespace Cheats
{
    public class SelectTaskPanel : MonoBehaviour
	{
		

	}
}
