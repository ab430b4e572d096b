// Engine stand-in: Unity IAP's configuration (ConfigurationBuilder, IDs, the purchasing module, store names).
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    /// <summary>The standard store module; the stand-in's store is the only one.</summary>
    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        private StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    /// <summary>A product's ids in the stores, keyed by store name; built with a collection initializer.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> ids = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (var store in stores) ids[store] = id;
        }

        internal string ForStore(string store)
        {
            return ids.TryGetValue(store, out var id) ? id : null;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return ids.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        /// <summary>
        /// Adds a product; on this Android build its store id is the GooglePlay one when given. A second product with
        /// the same id is ignored, as Unity's set of products does.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            if (products.Exists(p => p.id == id)) return this;
            var storeId = storeIDs?.ForStore(GooglePlay.Name) ?? id;
            products.Add(new ProductDefinition(id, storeId, type));
            return this;
        }
    }
}
