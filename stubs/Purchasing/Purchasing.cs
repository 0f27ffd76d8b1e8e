// Stand-in for Unity IAP (UnityEngine.Purchasing): the store. Initialize hands the listener a controller holding the
// configured products; every purchase answers unpaid (OnPurchaseFailed). Only a test's own call,
// UnityPurchasing.TestAnswerNextPurchasePaid(), makes the next purchase answer paid: the product then holds a receipt
// and the listener's ProcessPurchase is called. Restoring on Apple finds nothing.
using System;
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

    public enum InitializationFailureReason
    {
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public class MacAppStore
    {
        public const string Name = "MacAppStore";
    }

    /// <summary>A product's id in each store.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> m_StoreIds = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores)
            {
                m_StoreIds[store] = id;
            }
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => m_StoreIds.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class StandardPurchasingModule : AbstractPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        /// <summary>
        /// The modules are ignored here, while in Unity IAP they supply the store that the builder
        /// will use.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        /// <summary>
        /// The type and the store ids are ignored and no product keeps them, unlike Unity IAP,
        /// whose product definition holds both.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.RemoveAll(p => p.definition.id == id);
            products.Add(new Product(new ProductDefinition(id)));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; }

        internal ProductDefinition(string id)
        {
            this.id = id;
        }
    }

    /// <summary>No store answers, so there is no price: 0.</summary>
    public class ProductMetadata
    {
        public decimal localizedPrice => 0m;
        public string localizedPriceString => "0";
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        /// <summary>
        /// Always true in this stub, whereas in Unity IAP a product the store did not return is not
        /// available to purchase.
        /// </summary>
        public bool availableToPurchase => true;
        public string receipt { get; internal set; }
        public bool hasReceipt => receipt != null;

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }
    }

    public class ProductCollection
    {
        private readonly List<Product> m_Products;

        internal ProductCollection(List<Product> products)
        {
            m_Products = products;
        }

        public Product WithID(string id) => m_Products.Find(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);

        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs purchaseEvent);

        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);

        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public static class UnityPurchasing
    {
        private static bool s_AnswerPaid;
        private static int s_Transactions;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // The listener is told before Initialize returns, unlike Unity IAP, which answers
            // later, once the store replies.
            listener.OnInitialized(new Store(listener, builder.products), new Store(listener, builder.products));
        }

        /// <summary>
        /// For tests only: the next purchase is answered paid, once. Nothing in the game or the host calls this.
        /// </summary>
        public static void TestAnswerNextPurchasePaid() => s_AnswerPaid = true;

        private sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            private readonly IStoreListener m_Listener;

            public ProductCollection products { get; }

            public Store(IStoreListener listener, List<Product> products)
            {
                m_Listener = listener;
                this.products = new ProductCollection(products);
            }

            /// <summary>
            /// The listener is answered before this returns, unlike Unity IAP, where the answer
            /// comes later from the store.
            /// </summary>
            public void InitiatePurchase(Product product)
            {
                if (!s_AnswerPaid)
                {
                    Debug.Log("Store: purchase of " + product.definition.id + " not paid");
                    m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                s_AnswerPaid = false;
                s_Transactions++;
                product.receipt = "{\"Store\":\"TestStore\",\"TransactionID\":\"test-" + s_Transactions + "\",\"Payload\":\"\"}";
                Debug.Log("Store: purchase of " + product.definition.id + " paid (test)");
                m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
            }

            public T GetExtension<T>() where T : IStoreExtension => this is T extension ? extension : default;

            public void RestoreTransactions(Action<bool> callback)
            {
                Debug.Log("Store: nothing to restore");
                callback(false);
            }
        }
    }
}
