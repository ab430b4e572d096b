using Game.Kitchen.Upgrades;
using UnityEngine.UI;
using UnityEngine;

namespace Cheats
{
	/// <summary>
    ///  Upgrade entity in the upgrade selection UI.
    /// </summary>
    public class UpgradeItem : MonoBehaviour
    {

		/// <summary>
        /// The text component to show the upgrade id.
        /// </summary>
        [SerializeField, Tooltip("The text component to show the upgrade id.")]
        private Text upgradeIdText;

		/// <summary>
        /// The text component to show the upgrade level.
        /// </summary>
        [SerializeField, Tooltip("The text component to show the upgrade level.")]
        private Text levelText;

		/// <summary>
        ///  Gets level.
        /// </summary>
        public int level {
            get {
                // Returns -1 when the upgrade is disabled; otherwise it parses the shown text and
                // throws if the text is not a number.
                return enableUpgrade.isOn ? int.Parse(levelText.text) : -1;
            }
        }

       

		/// <summary>
        /// Used to enable/disable the upgrade on corresponding kitchen levels.
        /// </summary>
        [SerializeField, Tooltip("Used to enable/disable the upgrade on corresponding kitchen levels.")]
        private Toggle enableUpgrade;

        /// <summary>
        /// Gets a value indicating whether this <see cref="UpgradeItem"/> changed.
        /// </summary>
        /// <value><c>true</c> if changed; otherwise, <c>false</c>.</value>
        public bool changed { get;  private set; }

        /// <summary>
        /// Highest level ChangeLevel reaches before wrapping back to 1.
        /// </summary>
        private int maxLevel;
		private int currentLevel;

        /// <summary>
        /// Gets upgrde id.
        /// </summary>
        public string upgrdeId {
			get { return upgradeIdText.text; }
        }

		/// <summary>
        /// Init the specified upgradeId and currentLevel.
        /// </summary>
        /// <param name="upgradeId">Upgrade identifier.</param>
        /// <param name="currentLevel">Current level.</param>
        public void Init(string upgradeId, int currentLevel, int maxLevel)
        {
            upgradeIdText.text = upgradeId;
            // Shows at least level 1 even when the upgrade is not owned; ownership is shown by the
            // toggle instead.
            this.currentLevel = currentLevel > 0 ? currentLevel : 1;
            this.maxLevel = maxLevel;
			levelText.text = this.currentLevel.ToString ();
			// This reads the argument, not the clamped field, so level 0 leaves the toggle off.
			enableUpgrade.isOn = currentLevel > 0;
			// Setting the toggle above may raise OnUpgradeEnabled, so changed is reset after it.
			changed = false;
        }

        /// <summary>
        /// Changes the level.
        /// </summary>
        public void ChangeLevel()
        {
            // Cycles 1..maxLevel, e.g. with max 3 it goes 2, 3, 1.
            currentLevel++;
            if (currentLevel > maxLevel)
            {
                currentLevel = 1;
            }
            levelText.text = currentLevel.ToString();
            changed = true;
        }

        /// <summary>
        /// Raises the toggle event.
        /// </summary>
        /// <param name="enabled">If set to <c>true</c> is on.</param>
        public void OnUpgradeEnabled(bool enabled)
        {
			changed = true;
		}
	}
}
