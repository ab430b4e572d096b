/*
 * Drives in-app purchases through the store popup and the purchasing layer. Products are bought
 * only after the purchasing layer has initialized, and gems or coins are credited only when the
 * purchase is paid. Without testPaysPurchases the purchase fails, nothing is credited, and the
 * cancelled popup opens once the store closes.
 */
using Core;
using Game.Profiles;
using NUnit.Framework;
using UI.City.Store;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Tests
{
    public class PurchaseTests : StoreTest
    {
        [Test]
        public void AnInappBoughtThroughTheStandInFailsUnpaidCreditsNothingAndSaysSo()
        {
            Core.UI.PopupController.main.AddToQueue<StorePopup>("store").UpdateUI(StorePageType.Crystals, null);
            // Steps run until initialization, then two more let the crystals page fill its slot
            // with the $0.99 price and the x50 amount.
            StepUntil(() => iap.isInitialized);
            Step(2);
            var slot = SlotOf<InappStoreSlot>(crystalsPage);
            Assert.IsTrue(slot.gameObject.activeInHierarchy);
            Assert.AreEqual("$0.99", slot.inappPrice.text);
            Assert.AreEqual("x50", slot.itemAmount.text);

            slot.OnBuyButton();
            Step(2);
            // Gems stay at 25, the amount the third test also finds untouched.
            Assert.AreEqual(25, UserResources.main.totalGems);
            var cancelled = Core.UI.PopupController.main.GetPopUpWindow<PurchaseCancelledPopup>();
            // The cancelled popup waits behind the store popup and shows only once the store
            // closes.
            store.Close();
            StepUntil(() => cancelled.gameObject.activeSelf, 30);
        }

        [Test]
        public void APaidPurchaseCreditsThePacksGemsOrCoins()
        {
            UnityPurchasing.testPaysPurchases = true;
            StepUntil(() => iap.isInitialized);

            iap.BuyProductBy("gems_pack");
            Step(2);
            iap.BuyProductBy("coins_pack");
            Step(2);

            // Gems go from 25 to 75, so gems_pack adds 50; coins_pack brings coins to 600.
            Assert.AreEqual(75, UserResources.main.totalGems);
            Assert.AreEqual(600, UserResources.main.totalCoins);
        }

        [Test]
        public void NothingIsBoughtBeforeTheStoreIsUpOrForAnUnknownProduct()
        {
            UnityPurchasing.testPaysPurchases = true;
            // This buy comes before initialization and is dropped rather than held until the store
            // is up.
            iap.BuyProductBy("gems_pack");
            StepUntil(() => iap.isInitialized);
            iap.BuyProductBy("no_such_pack");
            Step(3);

            Assert.AreEqual(25, UserResources.main.totalGems);
        }
    }
}
