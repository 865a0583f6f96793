// Stand-in for Unity IAP (UnityEngine.Purchasing): no store; every purchase fails unless a test sets UnityPurchasing.TestApprovesPurchases.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }
    public interface IStoreController { ProductCollection products { get; } void InitiatePurchase(string productId); }
    public interface IExtensionProvider { }

    public class ProductDefinition { public string id; }
    public class ProductMetadata { public string localizedPriceString = ""; }
    public class Product { public ProductDefinition definition; public ProductMetadata metadata = new ProductMetadata(); }
    public class PurchaseEventArgs { public Product purchasedProduct; }

    public class ProductCollection
    {
        internal readonly Dictionary<string, Product> all = new Dictionary<string, Product>();
        public Product WithID(string id) { return id != null && all.TryGetValue(id, out Product p) ? p : null; }
    }

    public class StandardPurchasingModule { public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); } }

    public class ConfigurationBuilder
    {
        internal readonly List<string> ids = new List<string>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type) { ids.Add(id); return this; }
    }

    public static class UnityPurchasing
    {
        /// <summary>Set by tests only: true makes InitiatePurchase approve (ProcessPurchase) instead of failing.</summary>
        public static bool TestApprovesPurchases;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Controller c = new Controller { listener = listener };
            foreach (string id in builder.ids) c.products.all[id] = new Product { definition = new ProductDefinition { id = id } };
            // OnInitialized is called synchronously inside Initialize, while Unity IAP reports
            // initialization later.
            listener.OnInitialized(c, new Extensions());
        }

        class Extensions : IExtensionProvider { }
        class Controller : IStoreController
        {
            internal IStoreListener listener;
            public ProductCollection products { get; } = new ProductCollection();
            public void InitiatePurchase(string productId)
            {
                Product p = products.WithID(productId);
                // The PurchaseProcessingResult returned by ProcessPurchase is ignored here, so
                // Pending has no effect. In Unity, a Pending purchase stays unfinished until it is
                // confirmed.
                if (TestApprovesPurchases && p != null) listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = p });
                else listener.OnPurchaseFailed(p, PurchaseFailureReason.PurchasingUnavailable);
            }
        }
    }
}
