// Stand-in for Unity IAP (UnityEngine.Purchasing), the billing service: no store here. StoreStandIn lists every
// product that is added, with a price text only where a test's own call put one in StoreStandIn.prices; it
// declines every purchase unless a test's own call set StoreStandIn.pays, and reports a product as owned only
// where a test's own call put it in StoreStandIn.owned. Nothing in src/ or play/ sets these. Like a store, it
// answers Initialize a frame later.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, UserCancelled }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IPurchasingModule { }
    public interface IExtensionProvider { }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new Product { definition = new ProductDefinition { id = id, type = type } });
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id;
        public ProductType type;
    }

    public class ProductMetadata
    {
        public string localizedPriceString;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool availableToPurchase, hasReceipt;
    }

    public class ProductCollection
    {
        internal List<Product> all;

        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// extensions is null here, while Unity IAP passes an extension provider.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) =>
            Engine.nextFrame.Add(() => listener.OnInitialized(new StoreStandIn(listener, builder.products), null));
    }

    public class StoreStandIn : IStoreController
    {
        public static bool pays;
        public static readonly Dictionary<string, string> prices = new Dictionary<string, string>();
        public static readonly HashSet<string> owned = new HashSet<string>();

        readonly IStoreListener listener;

        public ProductCollection products { get; }

        internal StoreStandIn(IStoreListener listener, List<Product> list)
        {
            this.listener = listener;
            foreach (Product p in list)
            {
                p.metadata = new ProductMetadata { localizedPriceString = prices.GetValueOrDefault(p.definition.id, "") };
                p.availableToPurchase = true;
                p.hasReceipt = owned.Contains(p.definition.id);
                Engine.Say("store lists " + p.definition.id + " " + p.metadata.localizedPriceString);
            }
            products = new ProductCollection { all = list };
        }

        public static void Reset()
        {
            pays = false;
            prices.Clear();
            owned.Clear();
        }

        public void InitiatePurchase(Product product)
        {
            Engine.Say("store " + (pays ? "paid for " : "declined ") + product.definition.id);
            // ProcessPurchase runs within InitiatePurchase here and a Pending result is ignored,
            // while Unity IAP answers later and delivers a Pending purchase again.
            if (pays) listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            else listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
        }
    }
}
