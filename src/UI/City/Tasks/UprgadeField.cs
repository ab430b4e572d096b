/*
 * Field for an upgrade; Initialize activates its icon and writes the given name into its label.
 */
using UnityEngine;

namespace UI.City.Tasks
{
    public class UprgadeField : IconTextField
    {
        [SerializeField]
        private TMPro.TextMeshProUGUI upgradeName;

        [SerializeField]
        private GameObject upgradeIcon;

        public void Initialize(string uName)
        {
            upgradeIcon.SetActive(true);
            upgradeName.text = uName;
        }
    }
}
