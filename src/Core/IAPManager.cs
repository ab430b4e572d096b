/*
 * Connects the game to Unity IAP: it registers the configured in-apps with the store, starts
 * purchases and grants currency when the store reports one. Start calls InitializePurchasing, and
 * the store answers later through OnInitialized or OnInitializeFailed. Only OnInitialized fills
 * the controller, the extension provider and the price and icon lookup. BuyProductBy hands a
 * product to the store, which then calls ProcessPurchase or OnPurchaseFailed. Each step is also
 * reported to the analytics managers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core.Analytics;
using Core.Analytics.Metrica;
using Game;
using Game.Profiles;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Core
{
    public class IAPManager : Singleton<IAPManager>, IStoreListener
    {
        [Tooltip("The settings of all inapps available in the game.")]
        public InappSettings inappSettings;

        /// <summary>
        /// Raised after the store has initialized and the UI lookup is filled, so listeners can
        /// read prices at once.
        /// </summary>
        public Action onInitialized;
        /// <summary>
        /// Raised from OnPurchaseFailed only; a successful purchase raises nothing here.
        /// </summary>
        public Action onPurchasedFailed;

        private IStoreController storeController;
        private IExtensionProvider storeExtensionProvider;
        private MetricaAnalyticsManager _metrica;

        /// <summary>
        /// Maps in-game id to item count, localized price and icon; stays empty until OnInitialized
        /// rebuilds it.
        /// </summary>
        private Dictionary<string, InappUISettings> inappVisualSettings =
            new Dictionary<string, InappUISettings>();

        /// <summary>
        /// True only after OnInitialized has stored both objects; purchases and re-initialization
        /// check it.
        /// </summary>
        public bool isInitialized => storeController != null && storeExtensionProvider != null;

        private void Start()
        {
            _metrica = MetricaAnalyticsManager.main;
            if (storeController == null)
            {
                InitializePurchasing();
            }
        }

        private void InitializePurchasing()
        {
            if (isInitialized)
            {
                return;
            }

            MetricaAnalyticsManager.main.SendIAPEvent("InitializePurchasing start");
            var builder = ConfigurationBuilder.Instance(
                StandardPurchasingModule.Instance());

            // Only entries with a non-empty Google Play id are registered, each as a consumable
            // under its in-game id; other entries get no store product, so buying them fails as
            // not available.
            foreach (var product in inappSettings.inapps)
            {
                if (!String.IsNullOrEmpty(product.googleStoreId))
                {
                    builder.AddProduct(product.id, ProductType.Consumable,
                        new IDs
                        {
                            {
                                product.googleStoreId, GooglePlay.Name
                            }
                        });
                }
            }

            _metrica.SendIAPEvent("UnityPurchasing Initialize");

            // The store replies asynchronously through OnInitialized or OnInitializeFailed on this
            // listener.
            UnityPurchasing.Initialize(this, builder);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            Debug.Log("Unity IAP: Initialization succesfully completed.");
            _metrica.SendIAPEvent("InitializePurchasing completed");

            storeController = controller;
            storeExtensionProvider = extensions;
            // Runs before onInitialized so its listeners already find prices filled in.
            SetUpInappUISettings(storeController.products);

            onInitialized?.Invoke();
        }

        private void SetUpInappUISettings(ProductCollection productsCollection)
        {
            // A fresh dictionary replaces any earlier one; entries the store does not know are
            // skipped, so lookups for them return null. Ids must be unique, since Add throws on a
            // repeated key.
            inappVisualSettings = new Dictionary<string, InappUISettings>();
            foreach (var inappParameter in inappSettings.inapps)
            {
                Product product = productsCollection.WithID(inappParameter.id);
                if (product != null)
                {
                    var description = new InappUISettings(inappParameter.itemAmount,
                        product.metadata.localizedPriceString,
                        inappParameter.icon);
                    inappVisualSettings.Add(inappParameter.id, description);
                }
            }
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.LogError("Unity IAP: Initialization failed. Error: " + error);
            _metrica.SendIAPEvent("UnityPurchasing fail: " + error);
        }

        public void BuyProductBy(string id)
        {
            // Before initialization the request is dropped with no analytics event and no
            // callback.
            if (!isInitialized)
            {
                return;
            }

            Debug.LogFormat("Unity IAP: Tries to purchase product with id '{0}'.", id);

            _metrica.SendIAPEvent("BuyProductBy " + id + " start");

            var product = storeController.products.WithID(id);

            // The outcome arrives later through ProcessPurchase or OnPurchaseFailed, not from this
            // method.
            if (product != null && product.availableToPurchase)
            {
                Debug.LogFormat(
                    "Unity IAP: Purchasing product with id '{0}' asychronously.", id);
                storeController.InitiatePurchase(product);
            }
            else
            {
                Debug.LogFormat(
                    "Unity IAP: Buy product with id '{0}' failed. Reason: product is not found or is not available for purchase.",
                    id);
                _metrica.SendIAPEvent("BuyProductBy " + id + " fail: not available");
            }
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            try
            {
                var id = args.purchasedProduct.definition.id;
                // For an id missing from the settings, inapp is null and the next line throws,
                // which lands in the catch.
                var inapp = inappSettings.GetInappById(id);
                UserResources.main.ChangeCurrencyAmount(inapp.type, inapp.itemAmount, true);
                _metrica.SendBuyInappEvent(inapp.type, id, args.purchasedProduct.transactionID,
                    args.purchasedProduct.metadata.localizedPriceString);
                
                _metrica.SendIAPEvent("BuyProductBy " + id + " complete");
                
                FacebookAnalyticsManager.main.Purchase(args.purchasedProduct, inapp.itemAmount);
                
                if (inapp.type == Currency.Gem)
                {
                    _metrica.SendGetGemsEvent(inapp.itemAmount, "buy");
                }

                // The analytics flush is deferred, but the purchase is confirmed immediately
                // without waiting for it.
                StartCoroutine(WaitAndClearBuffer());
                // Complete tells the store the purchase is finished.
                return PurchaseProcessingResult.Complete;
            }
            catch (Exception e)
            {
                Debug.LogFormat("Unity IAP: ProcessPurchase exception: {0}. StackTrace: {1}", e.Message,
                    e.StackTrace);
            }

            // Reached only after an exception; Pending leaves the transaction unconfirmed with the
            // store.
            return PurchaseProcessingResult.Pending;
        }

        IEnumerator WaitAndClearBuffer()
        {
            Debug.LogWarning("Wait 5 sec before SendEventsBuffer");
            // WaitForSeconds counts scaled time, so with Time.timeScale at 0 the flush waits until
            // time resumes.
            yield return new WaitForSeconds(5f);
            Debug.LogWarning("AppMetrica after wait 5 SendEventsBuffer");
            AppMetrica.Instance.SendEventsBuffer();
            Debug.LogWarning("SendEventsBuffer done");
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason p)
        {
            Debug.LogErrorFormat("Unity IAP: Purchase failed. Product: {0}. Error: {1}",
                product.definition.id, p);

            _metrica.SendIAPEvent("BuyProductBy " + product.definition.id + " fail: " + p);

            onPurchasedFailed?.Invoke();
        }

        /// <summary>
        /// Returns null before OnInitialized or for an id the store did not return.
        /// </summary>
        public InappUISettings GetInappUISettingsBy(string inappId)
        {
            if (inappVisualSettings.ContainsKey(inappId))
            {
                return inappVisualSettings[inappId];
            }

            return null;
        }

        /// <summary>
        /// Integer division drops the remainder: 250 coins at 100 coins per gem gives 2 gems.
        /// </summary>
        public int GetPriceInGems(int coinsPrice)
        {
            return coinsPrice / GlobalSettings.main.OneGemInCoins;
        }
    }
}
