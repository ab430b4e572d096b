/*
 * Panel that shows an upgrade's icon and parameter values. Each inspector-set parameter field is
 * shown only if the given parameters include its type, and its text is filled only then.
 */
using System.Collections.Generic;
using Game.Kitchen.Upgrades;
using TMPro;
using UnityEngine;

namespace UI.City.Upgrades
{
    public class UpgradeParametersField : MonoBehaviour
    {
        [SerializeField]
        private UnityEngine.UI.Image icon;
        [SerializeField] 
        private List<UpgradeParameter> parametersFields;

        public void UpdateUI(IUpgradeParameters upgradeParameters)
        {
            icon.sprite = upgradeParameters.icon;
            // The icon is resized to the sprite's native size, so the layout follows the sprite.
            icon.SetNativeSize();
            
            foreach (var field in parametersFields)
            {
                var parameterIsAvailable = upgradeParameters.HasParameter(field.type);
                field.SetActive(parameterIsAvailable);
                
                // Hidden fields keep their previous text.
                if(parameterIsAvailable)
                    field.SetText(upgradeParameters.GetParameterString(field.type));
            }
        }
    }
}
