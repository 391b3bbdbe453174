// Stand-in for Unity IAP (not the real thing): a store that answers unpaid; products have no receipts and every purchase fails.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

// Only code among the tests may build products, receipts and purchases (to stand in for a paying store).
[assembly: InternalsVisibleTo("Tests")]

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
        NoProductsAvailable
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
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

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    // Store-specific ids: { storeSpecificId, storeName }.
    public class IDs : Dictionary<string, string>
    {
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public class ConfigurationBuilder
    {
        internal readonly List<string> ids = new List<string>();

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(IPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public void AddProduct(string id, ProductType type)
        {
            if (!ids.Contains(id))
            {
                ids.Add(id);
            }
        }

        public void AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // The type and the store-specific ids are dropped here; Unity IAP keeps them in the
            // product's definition.
            AddProduct(id, type);
        }
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
    }

    public class ProductMetadata
    {
        public string isoCurrencyCode { get; internal set; }
        public decimal localizedPrice { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool hasReceipt { get; private set; }
        public bool availableToPurchase { get; private set; }

        internal Product(string id, decimal price, string currency, bool receipt = false)
        {
            // storeSpecificId always equals id here, since the store ids given to AddProduct are
            // not kept.
            definition = new ProductDefinition { id = id, storeSpecificId = id };
            metadata = new ProductMetadata { isoCurrencyCode = currency, localizedPrice = price };
            hasReceipt = receipt;
            availableToPurchase = true;
        }
    }

    public class ProductCollection
    {
        public Product[] all { get; private set; }

        internal ProductCollection(Product[] products)
        {
            all = products;
        }

        public Product WithID(string id)
        {
            return Array.Find(all, p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }
    }

    public static class UnityPurchasing
    {
        // Host: the store's price list (product id -> price; 0 where none) and its currency.
        public static Dictionary<string, decimal> Prices = new Dictionary<string, decimal>();
        public static string Currency = "USD";

        static UnityPurchasing()
        {
            Engine.OnReset += () =>
            {
                Prices = new Dictionary<string, decimal>();
                Currency = "USD";
            };
        }

        // Answers on the next frame: every added product, available, without receipt.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Engine.NextFrame(() =>
            {
                if (builder.ids.Count == 0)
                {
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                Product[] products = builder.ids.ConvertAll(id =>
                {
                    decimal price;
                    Prices.TryGetValue(id, out price);
                    return new Product(id, price, Currency);
                }).ToArray();
                Store store = new Store(listener, new ProductCollection(products));
                listener.OnInitialized(store, store);
            });
        }

        private class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            private readonly IStoreListener listener;

            public ProductCollection products { get; private set; }

            public Store(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            // Nothing can be paid here: every purchase fails on the next frame.
            public void InitiatePurchase(Product product)
            {
                Engine.NextFrame(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable));
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                return this is T extension ? extension : default(T);
            }

            // Nothing was bought, so nothing is restored.
            public void RestoreTransactions(Action<bool> callback)
            {
                Engine.NextFrame(() => callback(false));
            }
        }
    }
}
