// Stand-in for Unity IAP, the billing service: Initialize hands the listener a store with the
// configured products, and every purchase answers unpaid (OnPurchaseFailed). Nothing here calls
// ProcessPurchase.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { NonConsumable }
    public enum InitializationFailureReason { PurchasingUnavailable }
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { PaymentDeclined }

    public class ProductDefinition
    {
        public string id, storeSpecificId;
        public ProductDefinition(string id) { this.id = storeSpecificId = id; }
    }

    public class Product
    {
        public ProductDefinition definition;
        /// <summary>
        /// Always true here; Unity IAP sets it from what the store reports.
        /// </summary>
        public bool availableToPurchase = true;
        public Product(ProductDefinition definition) { this.definition = definition; }
    }

    public class ProductCollection
    {
        internal List<Product> m_Products = new List<Product>();
        public Product WithID(string id) => m_Products.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal ProductCollection m_Products = new ProductCollection();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();
        /// <summary>
        /// The product type is dropped; Unity IAP keeps it in the product definition.
        /// </summary>
        public void AddProduct(string id, ProductType type) => m_Products.m_Products.Add(new Product(new ProductDefinition(id)));
    }

    public static class UnityPurchasing
    {
        class Store : IStoreController, IExtensionProvider
        {
            public IStoreListener m_Listener;
            public ProductCollection products { get; set; }

            public void InitiatePurchase(Product product)
            {
                Console.WriteLine("billing: " + product.definition.id + " not paid");
                m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }

            public T GetExtension<T>() where T : IStoreExtension => default;
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store { m_Listener = listener, products = builder.m_Products };
            // OnInitialized runs before Initialize returns; Unity IAP calls it later, once the
            // store has answered.
            listener.OnInitialized(store, store);
        }
    }
}
