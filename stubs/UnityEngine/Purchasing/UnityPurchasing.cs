// Engine stand-in: Unity IAP's billing stand-in, which answers every purchase as unpaid (PaymentDeclined).
// It initializes with the products the game configures. Only a test's own call (UnityPurchasing.testPaysPurchases =
// true) makes a purchase succeed.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Starts the store. The listener hears back on the next frame, as from a real store: OnInitialized with the
    /// configured products (each available, priced 0.99 USD), or OnInitializeFailed(NoProductsAvailable) when the
    /// builder holds none.
    /// </summary>
    public static class UnityPurchasing
    {
        /// <summary>
        /// When true, a purchase succeeds: the listener's ProcessPurchase gets it with a transaction id and a receipt.
        /// False by default; only a test sets it (and resets it). Nothing else turns it on.
        /// </summary>
        public static bool testPaysPurchases;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = builder.products.Select(d => new Product(d)).ToList();
            PlayerLoop.Post(() =>
            {
                if (products.Count == 0)
                {
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                listener.OnInitialized(new StoreController(listener, products), new ExtensionProvider());
            });
        }
    }

    /// <summary>The store of the stand-in: a purchase is answered on the next frame.</summary>
    internal sealed class StoreController : IStoreController
    {
        private static int transactionCount;
        private readonly IStoreListener listener;
        private bool purchaseInProgress;

        public StoreController(IStoreListener listener, List<Product> products)
        {
            this.listener = listener;
            this.products = new ProductCollection(products);
        }

        public ProductCollection products { get; }

        public void InitiatePurchase(Product product)
        {
            if (product == null)
            {
                Debug.LogWarning("Unity IAP: Trying to purchase a null Product");
                return;
            }
            if (!product.availableToPurchase)
            {
                PlayerLoop.Post(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable));
                return;
            }
            if (purchaseInProgress)
            {
                PlayerLoop.Post(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending));
                return;
            }
            purchaseInProgress = true;
            var paid = UnityPurchasing.testPaysPurchases;
            PlayerLoop.Post(() =>
            {
                purchaseInProgress = false;
                if (!paid)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                transactionCount++;
                product.transactionID = "test-transaction-" + transactionCount;
                product.receipt = "{\"Store\":\"" + GooglePlay.Name + "\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"test purchase\"}";
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            });
        }
    }

    internal sealed class ExtensionProvider : IExtensionProvider
    {
    }
}
