// Stand-in for Unity IAP (UnityEngine.Purchasing, a billing service): no store here; declines unless a test sets StandInStore.Paying.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }
    public enum InitializationFailureReason { PurchasingUnavailable }

    public interface IExtensionProvider { }
    public interface IStoreController { void InitiatePurchase(string productId); }
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public class ProductDefinition { public string id; public ProductType type; }
    public class Product { public ProductDefinition definition; public string receipt; }
    public class PurchaseEventArgs { public Product purchasedProduct { get; } public PurchaseEventArgs(Product p) { purchasedProduct = p; } }

    public class StandardPurchasingModule { public static StandardPurchasingModule Instance() => new(); }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new();
        public ConfigurationBuilder AddProduct(string id, ProductType type) { products.Add(new ProductDefinition { id = id, type = type }); return this; }
    }

    public static class StandInStore
    {
        public static bool Paying;
        internal static readonly Dictionary<string, IPurchaseReceipt> Receipts = new();
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Reports success at once and never calls OnInitializeFailed, whereas Unity IAP
        /// initializes asynchronously and can fail.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) =>
            listener.OnInitialized(new Controller(listener, builder.products), new Extensions());

        class Extensions : IExtensionProvider { }

        class Controller : IStoreController
        {
            readonly IStoreListener listener;
            readonly List<ProductDefinition> products;
            internal Controller(IStoreListener l, List<ProductDefinition> p) { listener = l; products = p; }

            public void InitiatePurchase(string productId)
            {
                var def = products.Find(d => d.id == productId);
                var product = new Product { definition = def ?? new ProductDefinition { id = productId } };
                if (def == null) { listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable); return; }
                if (!StandInStore.Paying) { listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
                var r = new Receipt { productID = productId, purchaseDate = DateTime.UtcNow, transactionID = "standin-" + Guid.NewGuid().ToString("N") };
                product.receipt = JsonSerializer.Serialize(new { r.productID, purchaseDate = r.purchaseDate.ToString("o"), r.transactionID });
                StandInStore.Receipts[product.receipt] = r;
                // The returned PurchaseProcessingResult is ignored, so a Pending purchase is never
                // delivered again, as Unity IAP does on a later start.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt { string productID { get; } DateTime purchaseDate { get; } string transactionID { get; } }
    class Receipt : IPurchaseReceipt { public string productID { get; set; } public DateTime purchaseDate { get; set; } public string transactionID { get; set; } }
    public class IAPSecurityException : Exception { public IAPSecurityException(string m) : base(m) { } }
    public static class AppleTangle { public static byte[] Data() => Array.Empty<byte>(); }

    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }
        /// <summary>
        /// Ignores the keys and the bundle id: a receipt is valid only if this store issued it,
        /// with no signature check as in Unity's validator.
        /// </summary>
        public IPurchaseReceipt[] Validate(string receipt) =>
            receipt != null && StandInStore.Receipts.TryGetValue(receipt, out var r) ? new[] { r } : throw new IAPSecurityException("receipt not issued by the stand-in store");
    }
}
