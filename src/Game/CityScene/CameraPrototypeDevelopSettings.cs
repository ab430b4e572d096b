/*
 * Builds a debug panel that binds child CameraSettingsValue widgets to the CityCamera's non-public
 * instance fields marked with CameraSettingsAttribute, found by reflection in Start. Fields and
 * widgets are paired in the order the reflection and child search return them. ChangeState toggles
 * the panel, and each time the panel is disabled the camera's InputBlock flag is reset to false.
 */
using Game.CityScene.CityCamera;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Game.CityScene
{
	public class CameraPrototypeDevelopSettings : MonoBehaviour
	{
		[SerializeField] private CityCamera.CityCamera CameraScript;
		private CameraSettingsValue[] settingsValue;
		[SerializeField] private Text DeviceInches;
		[SerializeField] private Dropdown _easeDropDown;
		private List<string> easeStrings = System.Enum.GetNames(typeof(DG.Tweening.Ease)).ToList();

		public void ChangeState()
		{
			gameObject.SetActive(!gameObject.activeInHierarchy);
		}

		void OnDisable()
		{
			CameraScript.InputBlock = false;
		}

		void Start()
		{
			DeviceInches.text = CameraPrototype.DeviceDiagonalSizeInInches() < 7 ? "Small Screen" : "Large Screen";
			settingsValue = transform.GetComponentsInChildren<CameraSettingsValue>(true);
			int index = 0;
			var fields = GetFiedls();

			foreach (var field in fields) {
				settingsValue[index].Init(field, CameraScript);
				index++;
			}

			// Widgets beyond the count of marked fields stay unbound, so they are hidden; for
			// example, 5 widgets and 3 fields leaves widgets 3 and 4 inactive.
			for (int i = index; i < settingsValue.Length; i++) {
				settingsValue[i].gameObject.SetActive(false);
			}
			_easeDropDown.AddOptions(easeStrings);
			_easeDropDown.onValueChanged.AddListener(OnChangeEase);
		}

		private void OnChangeEase(int arg0)
		{
			
		}

		List<FieldInfo> GetFiedls()
		{
			var result = new List<FieldInfo>();
			// GetFields with these flags does not return private fields declared on base classes,
			// so only marked fields on the runtime type itself show up.
			var fields = CameraScript.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance);
			foreach (var field in fields) {
				var atts = field.GetCustomAttributes(typeof(CameraSettingsAttribute), true);
				if (atts.Length > 0 && atts[0] is CameraSettingsAttribute) {
					result.Add(field);
				}
			}
			return result;
		}


	}
}
