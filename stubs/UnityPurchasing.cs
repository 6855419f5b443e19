// Stand-in for Unity IAP (namespaces UnityEngine.Purchasing and UnityEngine.Purchasing.Security).
// A plain stand-in with no store and no network: answers come on the frame loop (Engine.Post). Initialize succeeds;
// a purchase fails as UserCancelled unless UnityPurchasing.StubPays (no env var: only a test's own code sets it),
// then ProcessPurchase gets the product with a new transaction id. ConfirmPendingPurchase is recorded in
// UnityPurchasing.StubConfirmed. The receipt validation types are not here: the game uses them only under
// #if UNITY_ANDROID || UNITY_IOS || ..., symbols that are not defined.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing.Security
{
    // Present so that `using UnityEngine.Purchasing.Security;` compiles.
    public class IAPSecurityException : Exception { }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }

    public enum PurchaseProcessingResult { Complete }

    public enum PurchaseFailureReason { UserCancelled }

    public enum InitializationFailureReason { }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class GooglePlay { public const string Name = "GooglePlay"; }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() { return instance; }
    }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> ids = new Dictionary<string, string>();
        public void Add(string id, string store) { ids[store] = id; }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return ids.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            Products.Add(new ProductDefinition(id));
            return this;
        }
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id) { this.id = id; }
        public string id { get; private set; }
        public string storeSpecificId { get { return id; } }
    }

    public class Product
    {
        internal Product(ProductDefinition definition) { this.definition = definition; }
        public ProductDefinition definition { get; private set; }
        public bool availableToPurchase { get { return true; } }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> All = new List<Product>();
        public Product WithID(string id) { return All.Find(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; private set; }
    }

    public interface IStoreListener
    {
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public static class UnityPurchasing
    {
        // Only a test's own call sets it; nothing in the game or the player does.
        public static bool StubPays;
        // The product id of each ConfirmPendingPurchase call, in order.
        public static readonly List<string> StubConfirmed = new List<string>();

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new StubController(listener);
            foreach (ProductDefinition definition in builder.Products) controller.products.All.Add(new Product(definition));
            Engine.Post(() => listener.OnInitialized(controller, new StubExtensions()));
        }

        public static void StubReset() { StubPays = false; StubConfirmed.Clear(); }
    }

    internal class StubController : IStoreController
    {
        readonly IStoreListener listener;
        readonly ProductCollection collection = new ProductCollection();
        internal StubController(IStoreListener listener) { this.listener = listener; }

        public ProductCollection products { get { return collection; } }

        public void InitiatePurchase(Product product)
        {
            Engine.Post(() =>
            {
                if (!UnityPurchasing.StubPays)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
                    return;
                }
                product.transactionID = Guid.NewGuid().ToString();
                listener.ProcessPurchase(new PurchaseEventArgs(product));   // Complete or Pending: nothing more here
            });
        }

        public void ConfirmPendingPurchase(Product product)
        {
            UnityPurchasing.StubConfirmed.Add(product.definition.id);
        }
    }

    internal class StubExtensions : IExtensionProvider, IAppleExtensions
    {
        public T GetExtension<T>() { return this is T ? (T)(object)this : default(T); }
        public void RestoreTransactions(Action<bool> callback) { Engine.Post(() => callback(true)); }
    }
}
