// Stands in for Unity IAP (Unity In-App Purchasing, with the GooglePlayTangle/AppleTangle classes it generates): a billing
// service that is not rebuilt. The store knows the products priced in StoreCatalog and answers every purchase unpaid;
// only a test's own call to StoreCatalog.PayNextPurchase makes one purchase succeed, with a signed Google Play receipt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    /// <summary>The store console's price list: the products the store sells, priced in US dollars.</summary>
    public static class StoreCatalog
    {
        internal const string CurrencyCode = "USD";

        static readonly Dictionary<string, (decimal price, string description)> prices =
            new Dictionary<string, (decimal, string)>();
        static bool? nextPaymentValid;

        /// <summary>Puts a product on sale at that price (or changes its price and description).</summary>
        public static void Set(string productId, decimal price, string description = "") =>
            prices[productId] = (price, description ?? "");

        internal static bool TryGet(string productId, out decimal price, out string description)
        {
            bool found = prices.TryGetValue(productId, out var entry);
            price = entry.price;
            description = entry.description;
            return found;
        }

        /// <summary>For tests only: the next purchase of a product on sale is paid, and the store answers it with
        /// ProcessPurchase and a Google Play receipt (signed with the wrong key when validReceipt is false).
        /// That one purchase uses it up; every other purchase is declined.</summary>
        public static void PayNextPurchase(bool validReceipt = true) => nextPaymentValid = validReceipt;

        internal static bool TakePayment(out bool validReceipt)
        {
            validReceipt = nextPaymentValid ?? false;
            bool paid = nextPaymentValid.HasValue;
            nextPaymentValid = null;
            return paid;
        }
    }

    /// <summary>The store this build sells through: Google Play.</summary>
    public class StandardPurchasingModule
    {
        internal const string StoreName = "GooglePlay";

        static StandardPurchasingModule instance;

        public static StandardPurchasingModule Instance() => instance ??= new StandardPurchasingModule();
    }

    public interface IStoreConfiguration { }

    public interface IMicrosoftConfiguration : IStoreConfiguration
    {
        bool useMockBillingSystem { get; set; }
    }

    public interface IGooglePlayConfiguration : IStoreConfiguration
    {
        void SetPublicKey(string key);
    }

    public enum ProductType { Consumable, NonConsumable, Subscription }

    public class ConfigurationBuilder
    {
        sealed class StoreConfiguration : IMicrosoftConfiguration, IGooglePlayConfiguration
        {
            public bool useMockBillingSystem { get; set; }
            internal string publicKey { get; private set; }
            public void SetPublicKey(string key) => publicKey = key;
        }

        readonly StoreConfiguration configuration = new StoreConfiguration();
        internal readonly List<string> productIds = new List<string>();

        /// <summary>
        /// The module is ignored; every call gives a fresh builder with its own store
        /// configuration.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public T Configure<T>() where T : IStoreConfiguration => (T)(IStoreConfiguration)configuration;

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            // The product type is dropped, so consumables, non-consumables and subscriptions are
            // all handled alike.
            if (!productIds.Contains(id)) productIds.Add(id);
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Connects to the store; on the next frame, as the store answers asynchronously, the listener gets
        /// OnInitialized with every product added (priced from the store's catalog), or OnInitializeFailed when the
        /// store sells none of them.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<string> ids = builder.productIds.ToList();
            IAPUtil.NextFrame(() =>
            {
                var products = new List<Product>();
                foreach (string id in ids)
                {
                    bool onSale = StoreCatalog.TryGet(id, out decimal price, out string description);
                    var metadata = onSale
                        ? new ProductMetadata("$" + price.ToString("#,0.00", CultureInfo.InvariantCulture), description, StoreCatalog.CurrencyCode, price)
                        : new ProductMetadata("", "", "", 0m);
                    products.Add(new Product(new ProductDefinition(id, id), metadata, onSale));
                }
                if (!products.Any(p => p.availableToPurchase))
                {
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                var store = new Store(listener, new ProductCollection(products.ToArray()));
                listener.OnInitialized(store, store);
            });
        }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public class ProductCollection
    {
        public Product[] all { get; }

        internal ProductCollection(Product[] products) { all = products; }

        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }

        public ProductDefinition(string id, string storeSpecificId)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; }
        public string localizedDescription { get; }
        public string isoCurrencyCode { get; }
        public decimal localizedPrice { get; }

        public ProductMetadata(string priceString, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedDescription = description;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase { get; }
        /// <summary>The unified receipt of this product's purchase, once it is paid.</summary>
        public string receipt { get; internal set; }
        public bool hasReceipt => !string.IsNullOrEmpty(receipt);

        internal Product(ProductDefinition definition, ProductMetadata metadata, bool availableToPurchase)
        {
            this.definition = definition;
            this.metadata = metadata;
            this.availableToPurchase = availableToPurchase;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }

        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public enum PurchaseProcessingResult { Complete }

    public enum PurchaseFailureReason { ProductUnavailable, UserCancelled, PaymentDeclined }

    public enum InitializationFailureReason { NoProductsAvailable }

    /// <summary>The connected store: it takes purchases for the listener that initialized it.</summary>
    sealed class Store : IStoreController, IExtensionProvider
    {
        readonly IStoreListener listener;
        readonly IStoreExtension apple = new AppleExtensions();

        public ProductCollection products { get; }

        internal Store(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public void InitiatePurchase(Product product)
        {
            if (product == null)
            {
                Debug.LogWarning("Trying to purchase null Product");
                return;
            }
            if (!product.availableToPurchase)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            if (!StoreCatalog.TakePayment(out bool validReceipt))
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            product.receipt = GooglePlayReceipt(product, validReceipt);
            // The listener's result is not read, and the enum has no Pending. So a purchase cannot
            // be held for a later ConfirmPendingPurchase, as Unity IAP allows.
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        public T GetExtension<T>() where T : IStoreExtension => apple is T extension ? extension : default;

        static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        // Unity IAP's unified receipt around Google Play's purchase data and its signature.
        static string GooglePlayReceipt(Product product, bool validReceipt)
        {
            var random = System.Random.Shared;
            string orderId = $"GPA.{random.Next(10000):D4}-{random.Next(10000):D4}-{random.Next(10000):D4}-{random.Next(100000):D5}";
            string json = JsonSerializer.Serialize(new
            {
                orderId,
                packageName = Application.identifier,
                productId = product.definition.storeSpecificId,
                purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()
            }, jsonOptions);
            byte[] key = validReceipt ? GooglePlayTangle.Data() : RandomNumberGenerator.GetBytes(32);
            // The signature is an HMAC-SHA256 of the purchase JSON keyed by the tangle data,
            // whereas Google Play signs with RSA. Only CrossPlatformValidator below, given the
            // same bytes, accepts it, and the random 32-byte key makes it fail.
            string signature = Convert.ToBase64String(HMACSHA256.HashData(key, Encoding.UTF8.GetBytes(json)));
            string payload = JsonSerializer.Serialize(new { json, signature }, jsonOptions);
            return JsonSerializer.Serialize(new Dictionary<string, string>
            {
                ["Store"] = StandardPurchasingModule.StoreName,
                ["TransactionID"] = orderId,
                ["Payload"] = payload
            }, jsonOptions);
        }
    }

    /// <summary>Apple's store extension as it is on a Google Play build: nothing was bought on Apple's store,
    /// so a restore finds nothing and reports that it finished.</summary>
    sealed class AppleExtensions : IAppleExtensions
    {
        public void RestoreTransactions(Action<bool> callback) => callback(true);
    }

    /// <summary>The hidden object Unity IAP keeps across scenes to answer on a later frame.</summary>
    sealed class IAPUtil : MonoBehaviour
    {
        static IAPUtil instance;

        internal static void NextFrame(Action action)
        {
            if (instance == null)
            {
                var go = new GameObject("IAPUtil");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<IAPUtil>();
            }
            instance.StartCoroutine(After(action));
        }

        static IEnumerator After(Action action)
        {
            yield return null;
            action();
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string transactionID { get; }
        string productID { get; }
        DateTime purchaseDate { get; }
    }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public string transactionID { get; }
        public string productID { get; }
        public DateTime purchaseDate { get; }

        internal GooglePlayReceipt(string productID, string transactionID, DateTime purchaseDate)
        {
            this.productID = productID;
            this.transactionID = transactionID;
            this.purchaseDate = purchaseDate;
        }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    public class InvalidReceiptDataException : IAPSecurityException
    {
        public InvalidReceiptDataException(string message) : base(message) { }
    }

    public class StoreNotSupportedException : IAPSecurityException
    {
        public StoreNotSupportedException(string message) : base(message) { }
    }

    public class InvalidSignatureException : IAPSecurityException
    {
        public InvalidSignatureException() : base("The receipt's signature does not match its purchase data.") { }
    }

    public class InvalidBundleIdException : IAPSecurityException
    {
        public InvalidBundleIdException() : base("The receipt is for another app.") { }
    }

    /// <summary>Checks a receipt on the device: its Google Play signature against the key it is given, and that it
    /// was bought for this app.</summary>
    public class CrossPlatformValidator
    {
        readonly byte[] googleKey;
        readonly string appId;

        // This store sells through Google Play only, so no receipt calls for Apple's root certificate.
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            googleKey = googlePublicKey;
            appId = appBundleId;
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            string json, signature;
            try
            {
                using JsonDocument receipt = JsonDocument.Parse(unityIAPReceipt);
                string store = receipt.RootElement.GetProperty("Store").GetString();
                if (store != StandardPurchasingModule.StoreName) throw new StoreNotSupportedException("Store not supported: " + store);
                using JsonDocument payload = JsonDocument.Parse(receipt.RootElement.GetProperty("Payload").GetString());
                json = payload.RootElement.GetProperty("json").GetString();
                signature = payload.RootElement.GetProperty("signature").GetString();
            }
            catch (Exception e) when (e is JsonException || e is ArgumentException || e is KeyNotFoundException || e is InvalidOperationException)
            {
                throw new InvalidReceiptDataException("The receipt cannot be read: " + e.Message);
            }

            byte[] given;
            try { given = Convert.FromBase64String(signature ?? ""); }
            catch (FormatException) { throw new InvalidSignatureException(); }
            // Checks by recomputing the HMAC with googlePublicKey as the secret, unlike Unity IAP,
            // which verifies Google Play's RSA signature with the public key. A signature of
            // another length or content throws InvalidSignatureException.
            byte[] expected = HMACSHA256.HashData(googleKey, Encoding.UTF8.GetBytes(json ?? ""));
            if (!CryptographicOperations.FixedTimeEquals(given, expected)) throw new InvalidSignatureException();

            string packageName, productId, orderId;
            long purchaseTime;
            try
            {
                using JsonDocument purchase = JsonDocument.Parse(json);
                packageName = purchase.RootElement.GetProperty("packageName").GetString();
                productId = purchase.RootElement.GetProperty("productId").GetString();
                orderId = purchase.RootElement.GetProperty("orderId").GetString();
                purchaseTime = purchase.RootElement.GetProperty("purchaseTime").GetInt64();
            }
            catch (Exception e) when (e is JsonException || e is ArgumentException || e is KeyNotFoundException || e is InvalidOperationException || e is FormatException)
            {
                throw new InvalidReceiptDataException("The purchase data cannot be read: " + e.Message);
            }
            if (packageName != appId) throw new InvalidBundleIdException();

            return new IPurchaseReceipt[]
            {
                new GooglePlayReceipt(productId, orderId, DateTimeOffset.FromUnixTimeMilliseconds(purchaseTime).UtcDateTime)
            };
        }
    }
}

/// <summary>Generated by Unity IAP's receipt obfuscator: Google Play's key for this app, kept obfuscated.</summary>
public class GooglePlayTangle
{
    static readonly byte[] data =
    {
        0x1F, 0xB6, 0x42, 0x7D, 0xE0, 0x09, 0x93, 0x5C, 0xA8, 0x31, 0xCE, 0x64, 0x8B, 0x17, 0xF2, 0x4A,
        0xD5, 0x6E, 0x20, 0x9F, 0x3B, 0xC7, 0x58, 0xE4, 0x02, 0x7A, 0xBD, 0x96, 0x4F, 0x11, 0xEA, 0x85
    };
    const int key = 0x5A;

    public static byte[] Data() => data.Select(b => (byte)(b ^ key)).ToArray();
}

/// <summary>Generated by Unity IAP's receipt obfuscator: Apple's root certificate, kept obfuscated.</summary>
public class AppleTangle
{
    static readonly byte[] data =
    {
        0xC3, 0x2E, 0x74, 0x9A, 0x05, 0xB8, 0x6D, 0x41, 0xF7, 0x13, 0x8C, 0x5E, 0xA2, 0x39, 0xD0, 0x67,
        0x1B, 0xE9, 0x50, 0x84, 0x2F, 0xCA, 0x76, 0x0D, 0xB3, 0x48, 0x9E, 0x25, 0xE1, 0x6A, 0x17, 0xFC
    };
    const int key = 0xA7;

    public static byte[] Data() => data.Select(b => (byte)(b ^ key)).ToArray();
}
