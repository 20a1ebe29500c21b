// Stand-in for Unity IAP (billing): products priced from a small list; every purchase fails as unpaid unless a test pays for the next one.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, UserCancelled, PaymentDeclined, Unknown }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class GooglePlay { public const string Name = "GooglePlay"; }

    public interface IPurchasingModule { }
    public interface IExtensionProvider { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        internal readonly Dictionary<string, string> ids = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (var store in stores) ids[store] = id; }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return ids.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // Only the GooglePlay entry is used here, or else the product id; Unity IAP uses the
            // ID listed for whichever store is running.
            storeIDs.ids.TryGetValue(GooglePlay.Name, out string storeId);
            products.Add(new Product(new ProductDefinition(id, storeId ?? id, type)));
            return this;
        }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type) { this.id = id; this.storeSpecificId = storeSpecificId; this.type = type; }
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        public decimal localizedPrice { get; internal set; }
        /// <summary>
        /// Fixed here; in Unity IAP the currency code and the price come from the store's answer
        /// for the player's region.
        /// </summary>
        public string isoCurrencyCode { get { return "USD"; } }
        public string localizedPriceString { get { return "$" + localizedPrice.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture); } }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            metadata = new ProductMetadata { localizedPrice = UnityPurchasing.PriceOf(definition) };
        }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool hasReceipt { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all;
        internal ProductCollection(List<Product> all) { this.all = all; }
        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
        public Product purchasedProduct { get; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public static class UnityPurchasing
    {
        /// <summary>The price list kept with the stand-in; other products cost the default.</summary>
        static readonly Dictionary<string, decimal> prices = new Dictionary<string, decimal> { { "small_coin_pack", 0.99m }, { "big_coin_pack", 4.99m }, { "no_ads", 2.99m } };
        const decimal defaultPrice = 1.99m;

        /// <summary>Set only by a test's own call: the next purchase is paid.</summary>
        public static bool PayNext;

        internal static decimal PriceOf(ProductDefinition definition) { return prices.TryGetValue(definition.id, out decimal price) ? price : defaultPrice; }

        class Controller : IStoreController, IExtensionProvider
        {
            internal IStoreListener listener;
            public ProductCollection products { get; internal set; }

            public void InitiatePurchase(string productId)
            {
                Product product = products.WithID(productId);
                bool paid = PayNext && product != null;
                PayNext = false;
                Action answer = null;
                answer = () =>
                {
                    Engine.Step -= answer;
                    if (!paid)
                    {
                        listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                        return;
                    }
                    product.hasReceipt = true;
                    // The result of ProcessPurchase is ignored here; in Unity IAP a Pending result
                    // keeps the purchase open until ConfirmPendingPurchase is called, and the
                    // purchase is delivered again meanwhile.
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                };
                Engine.Step += answer;
            }
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new Controller { listener = listener, products = new ProductCollection(builder.products) };
            // OnInitialized runs before Initialize returns here; Unity IAP answers later, once the
            // store has returned its products, or calls OnInitializeFailed.
            listener.OnInitialized(controller, controller);
        }
    }
}
