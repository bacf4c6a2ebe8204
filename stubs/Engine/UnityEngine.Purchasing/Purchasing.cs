// Stand-in for Unity IAP (UnityEngine.Purchasing; platform service, not rebuilt): a store that lists the products it is given and answers every purchase as not paid, unless a test sets StandardPurchasingModule.TestPaysNextPurchase.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { NoProductsAvailable }
    public enum PurchaseFailureReason { PaymentDeclined }

    public interface IPurchasingModule { }
    public interface IExtensionProvider { }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        // Test hook: the next purchase is paid (ProcessPurchase with a receipt) instead of failing with PaymentDeclined.
        public static bool TestPaysNextPurchase;
        // Purchases confirmed by the game (ConfirmPendingPurchase), in order.
        public static readonly List<string> ConfirmedProductIds = new List<string>();

        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        static StandardPurchasingModule() { EngineHost.OnReset += () => { TestPaysNextPurchase = false; ConfirmedProductIds.Clear(); }; }
        public static StandardPurchasingModule Instance() => instance;
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        ConfigurationBuilder() { }
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();
        /// <summary>
        /// The product type is ignored and the id doubles as the store-specific id; Unity IAP keeps
        /// the type on the definition.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, id));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }
        internal ProductDefinition(string id, string storeSpecificId) { this.id = id; this.storeSpecificId = storeSpecificId; }
    }

    public class ProductMetadata
    {
        /// <summary>
        /// Every product shows this fixed price, where Unity IAP fills it from the store's listing.
        /// </summary>
        public string localizedPriceString { get; internal set; } = "$0.01";
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        /// <summary>
        /// Always true here, where Unity IAP reports whether the store offered the product.
        /// </summary>
        public bool availableToPurchase => true;
        public string receipt { get; internal set; }
        public bool hasReceipt => !string.IsNullOrEmpty(receipt);
        internal Product(ProductDefinition definition) { this.definition = definition; }
    }

    public class ProductCollection
    {
        readonly List<Product> list;
        internal ProductCollection(IEnumerable<Product> products) { list = products.ToList(); }
        public Product WithID(string id) => list.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product p) { purchasedProduct = p; }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new FakeStore(listener, builder.products.Select(d => new Product(d)));
            Later(() =>
            {
                if (builder.products.Count == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else listener.OnInitialized(store, new FakeExtensions());
            });
        }

        // Store answers come a frame later, as the real store's do.
        internal static void Later(Action a)
        {
            Action h = null;
            h = () =>
            {
                EngineHost.OnFrame -= h;
                try { a(); } catch (Exception e) { EngineHost.ReportException(e); }
            };
            EngineHost.OnFrame += h;
        }

        sealed class FakeExtensions : IExtensionProvider { }

        sealed class FakeStore : IStoreController
        {
            readonly IStoreListener listener;
            static int transactions;
            public ProductCollection products { get; }
            public FakeStore(IStoreListener listener, IEnumerable<Product> list) { this.listener = listener; products = new ProductCollection(list); }

            public void InitiatePurchase(Product product)
            {
                bool pays = StandardPurchasingModule.TestPaysNextPurchase;
                StandardPurchasingModule.TestPaysNextPurchase = false;
                Later(() =>
                {
                    if (!pays) { listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
                    string tid = "GPA.TEST-" + (++transactions);
                    string json = Newtonsoft.Json.JsonConvert.SerializeObject(new { orderId = tid, productId = product.definition.id, purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), purchaseState = 0, purchaseToken = tid });
                    string payload = Newtonsoft.Json.JsonConvert.SerializeObject(new { json, signature = "" });
                    product.receipt = Newtonsoft.Json.JsonConvert.SerializeObject(new { Store = "GooglePlay", TransactionID = tid, Payload = payload });
                    if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete) ConfirmPendingPurchase(product);
                });
            }

            public void ConfirmPendingPurchase(Product product)
            {
                // Only records the id in ConfirmedProductIds, with no change to the product or its
                // receipt, where Unity IAP finishes the store transaction.
                StandardPurchasingModule.ConfirmedProductIds.Add(product.definition.id);
            }
        }
    }
}
