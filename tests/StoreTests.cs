/*
 * Builds a store popup the way the city scene holds it and tests buying a booster pack with gems.
 * StoreTest's SetUp registers booster settings with a single MoreTime entry, loads the config data
 * and starts an IAPManager with two in-app products. It then builds a boosters page and a crystals
 * page, each with a slot prefab and slot creators, and registers the store along with the
 * purchase-cancelled and store-info popups. SlotOf finds the created slots, including inactive
 * ones. StoreTests opens the boosters page, buys once with enough gems, and buys again without
 * enough.
 */
using System.Collections.Generic;
using Core;
using Core.UI;
using Game.Boosters;
using Game.Profiles;
using NUnit.Framework;
using Scripts.Game;
using TMPro;
using UI.City.Store;
using UnityEngine;
using UnityEngine.UI;

namespace Tests
{
    /// <summary>The store popup as the city scene holds it: a boosters page and a crystals page.</summary>
    public abstract class StoreTest : CityServicesTest
    {
        protected StorePopup store;
        protected StorePage boostersPage;
        protected StorePage crystalsPage;
        protected IAPManager iap;

        [SetUp]
        public void MakeStore()
        {
            var boosters = ScriptableObject.CreateInstance<BoostersSettings>();
            Set(boosters, "_collection", new List<BoosterParameters> { new BoosterParameters { type = Booster.MoreTime, storeLocalizedName = "MORE_TIME" } });
            // The booster settings are registered under "BoostersSettings" before LoadConfigData
            // runs.
            Resources.Register("BoostersSettings", boosters);
            LoadConfigData();

            var inapps = ScriptableObject.CreateInstance<InappSettings>();
            inapps.inapps = new List<InappParameters>
            {
                new InappParameters { id = "gems_pack", googleStoreId = "com.cook.gems_pack", type = Currency.Gem, itemAmount = 50 },
                new InappParameters { id = "coins_pack", googleStoreId = "com.cook.coins_pack", type = Currency.Coins, itemAmount = 500 },
            };
            // The manager is created inactive with its inappSettings already set, so Unity runs
            // its Awake and OnEnable only on activation, when the settings are already in place.
            iap = MakeInactive<IAPManager>("IAPManager", null, "inappSettings", inapps);
            iap.gameObject.SetActive(true);

            store = MakePopup<StorePopup>("store");
            boostersPage = MakePage(StorePageType.Boosters, BoosterSlotPrefab());
            // The boosters page gets one creator, for MoreTime. The crystals page gets one creator
            // for each in-app id, two in all.
            Child<BoosterStoreSlotCreator>(boostersPage, "boosterType", Booster.MoreTime);
            crystalsPage = MakePage(StorePageType.Crystals, InappSlotPrefab());
            Child<InappStoreSlotCreator>(crystalsPage, "inappId", "gems_pack");
            Child<InappStoreSlotCreator>(crystalsPage, "inappId", "coins_pack");
            Set(store, "pages", new List<StorePage> { boostersPage, crystalsPage });
            // There is one page button per page, each an Image with a Button on the same object.
            Set(store, "pagesButtons", new List<Image> { PageButton(), PageButton() });
            MakePopups(store, MakePopup<PurchaseCancelledPopup>("purchaseCancelled"), MakePopup<StoreInfoPopup>("storeInfo"));
        }

        private StorePage MakePage(StorePageType type, StoreSlot slotPrefab)
        {
            var page = Child<StorePage>(store, "type", type, "slotPrefab", slotPrefab);
            // Each page gets a child object as its "waitMessage".
            return Set(page, "waitMessage", Child<RectTransform>(page).gameObject);
        }

        private Image PageButton()
        {
            var image = Child<Image>(store);
            image.gameObject.AddComponent<Button>();
            return image;
        }

        private StoreSlot BoosterSlotPrefab()
        {
            // Each text and image field of the slot prefab is a separate child.
            var slot = Prefab("BoosterSlot").AddComponent<BoosterStoreSlot>();
            slot.boosterName = Child<TextMeshProUGUI>(slot);
            slot.boosterImage = Child<Image>(slot);
            slot.boosterAmountText = Child<TextMeshProUGUI>(slot);
            slot.boosterExistText = Child<TextMeshProUGUI>(slot);
            slot.boosterPrice = Child<TextMeshProUGUI>(slot);
            return slot;
        }

        private StoreSlot InappSlotPrefab()
        {
            var slot = Prefab("InappSlot").AddComponent<InappStoreSlot>();
            slot.inappIcon = Child<Image>(slot);
            slot.inappPrice = Child<TextMeshProUGUI>(slot);
            slot.itemAmount = Child<TextMeshProUGUI>(slot);
            return slot;
        }

        protected T SlotOf<T>(StorePage page, int index = 0) where T : StoreSlot
        {
            // Inactive slots are found too; index picks a slot by hierarchy order.
            return page.GetComponentsInChildren<T>(true)[index];
        }
    }

    public class StoreTests : StoreTest
    {
        [Test]
        public void BoosterPackIsBoughtForGemsAndAShortfallTurnsToTheGemsPage()
        {
            var boughtBefore = Profile.main.GetTotalBoostersOf(Booster.MoreTime);
            // The store is queued through PopupController and set to show the boosters page.
            PopupController.main.AddToQueue<StorePopup>("store").UpdateUI(StorePageType.Boosters, null);
            Step(10);
            var slot = SlotOf<BoosterStoreSlot>(boostersPage);
            Assert.IsTrue(slot.gameObject.activeInHierarchy);
            Assert.AreEqual("3", slot.boosterPrice.text);

            slot.OnBuy();
            // The price is 3 gems and 22 are left after the purchase, so the fixture starts with
            // 25 gems. A pack adds 3 MoreTime boosters, and the slot's text shows the new total.
            Assert.AreEqual(22, UserResources.main.totalGems);
            Assert.AreEqual(boughtBefore + 3, Profile.main.GetTotalBoostersOf(Booster.MoreTime));
            Assert.AreEqual((boughtBefore + 3).ToString(), slot.boosterExistText.text);

            // Removing 20 gems leaves 2, below the price of 3. The purchase is refused, the
            // booster count stays the same, and the store switches to the crystals page.
            UserResources.main.ChangeCurrencyAmount(Currency.Gem, -20);
            slot.OnBuy();
            Assert.AreEqual(2, UserResources.main.totalGems);
            Assert.AreEqual(boughtBefore + 3, Profile.main.GetTotalBoostersOf(Booster.MoreTime));
            Assert.IsTrue(crystalsPage.gameObject.activeSelf);
            Assert.IsFalse(boostersPage.gameObject.activeSelf);
        }
    }
}
