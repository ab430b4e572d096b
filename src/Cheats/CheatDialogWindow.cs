/*
 * Pointer-click receiver through IPointerClickHandler, whose click handler is empty. It holds
 * references to the upgrades, levels and resources dialogs and to a TextMeshPro version label.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

namespace Cheats
{
	/// <summary>
	/// Cheats dialog window.
	/// </summary>
	public class CheatDialogWindow : MonoBehaviour, IPointerClickHandler
    {
		/// <summary>
		/// The upgrades panel.
		/// </summary>
		public SelectUpgradesDialog upgradesPanel;
        public SelectLevelDialog levelsPanel;

		[SerializeField]
		private SetResoursesDialog _setResourses;

		[SerializeField] 
		private TextMeshProUGUI _versionInfo;
		public void OnPointerClick( PointerEventData eventData)
        {
		}
    }
}
