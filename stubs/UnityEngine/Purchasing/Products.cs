// Engine stand-in: Unity IAP's products (Product, ProductDefinition, ProductMetadata, ProductCollection).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public string id { get; }

        public string storeSpecificId { get; }

        public ProductType type { get; }
    }

    /// <summary>A product's store listing. The stand-in lists every product at 0.99 USD.</summary>
    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedDescription = description;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }

        public string localizedPriceString { get; }

        public string localizedTitle { get; }

        public string localizedDescription { get; }

        public string isoCurrencyCode { get; }

        public decimal localizedPrice { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            metadata = new ProductMetadata("$0.99", definition.id, string.Empty, "USD", 0.99m);
            availableToPurchase = true;
        }

        public ProductDefinition definition { get; }

        public ProductMetadata metadata { get; }

        public bool availableToPurchase { get; internal set; }

        /// <summary>The last purchase's transaction id; null until a purchase succeeds.</summary>
        public string transactionID { get; internal set; }

        /// <summary>The last purchase's receipt; null until a purchase succeeds.</summary>
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        private readonly Product[] products;

        internal ProductCollection(IEnumerable<Product> products)
        {
            this.products = products.ToArray();
        }

        /// <summary>The product with this id (or store-specific id); null if there is none.</summary>
        public Product WithID(string id)
        {
            return products.FirstOrDefault(p => p.definition.id == id) ?? products.FirstOrDefault(p => p.definition.storeSpecificId == id);
        }
    }
}
