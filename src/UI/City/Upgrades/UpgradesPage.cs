/*
 * One page of upgrade slots for a single kitchen. CreateUpgradeFields puts a field instance under
 * each child of the slot parent, and the child index is the slot number. SetPageNumber links the
 * page indicator. Both must be called before Open. Open shows the page, marks its number active
 * and fills the slots from the upgrades controller's list for kitchenId. Close hides the page and
 * marks its number inactive.
 */
using Core;
using Game;
using Game.Data;
using Game.Kitchen.Upgrades.Behaviour;
using Game.Kitchen.Upgrades.Data;
using TMPro;
using UnityEngine;
using UI.City.Upgrades;

namespace UI.City.Upgrades
{
    public class UpgradesPage : BaseGameEntity
    {
        [SerializeField] private Transform upgradeFieldsParent;
        /// <summary>
        /// Kitchen whose upgrades fill this page; UpdateUI reads it when asking the upgrades
        /// controller.
        /// </summary>
        public string kitchenId;
        private UpgradeField[] upgradeFields;
        private UpgradesPageNumber pageNumber;

        public void CreateUpgradeFields(UpgradeField upgradeFieldPrefab)
        {
            // One field per slot position, indexed like the parent's children.
            upgradeFields = new UpgradeField[upgradeFieldsParent.childCount];
            
            for (var i = 0; i < upgradeFieldsParent.childCount; i++)
            {
                var pos = upgradeFieldsParent.GetChild(i);
                // Each field is created as a child of its slot position.
                upgradeFields[i] = Instantiate(upgradeFieldPrefab, pos);
            }
        }

        public void Open()
        {
            gameObject.SetActive(true);
            
            pageNumber.SetState(true);

            UpdateUI();
        }

        public void Close()
        {
            gameObject.SetActive(false);
            pageNumber.SetState(false);
        }

        private void UpdateUI()
        {
            // Each upgrade names its own slot, so the list order does not matter.
            IUpgradeBehaviour[] upgrades = GameState.main.upgradesController.GetUpgradesUI(kitchenId);
            for (int i = 0; i < upgrades.Length; i++)
            {
                int slotNumber = upgrades[i].slotNumber;
                // Example: with 6 slots, slot 5 is filled and slot 6 is logged and skipped.
                if (slotNumber < upgradeFields.Length)
                {
                    upgradeFields[slotNumber].UpdateUI(upgrades[i]);
                }
                else
                {
                    Debug.LogErrorFormat("Can't show upgrade on the slot {0}. Because slot doesn't exist.", slotNumber);
                }
            }
        }

        public void SetPageNumber(UpgradesPageNumber pageNumber)
        {
            this.pageNumber = pageNumber;
        }
    }
}
