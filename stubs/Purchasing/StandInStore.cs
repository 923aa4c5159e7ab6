// Stands in for the app store's billing behind Unity IAP. Nothing is ever paid: every purchase answers unpaid
// (OnPurchaseFailed), and only a test's own ApprovePurchase call makes the store report one as paid (ProcessPurchase).
// Restore completes with nothing restored. Prices come from Purchasing/prices.json beside the program, keyed by the
// last part of the product id.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Purchasing
{
    public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        private static StandInStore current;
        private readonly IStoreListener listener;

        public ProductCollection products { get; private set; }

        private StandInStore(IStoreListener listener, ConfigurationBuilder builder)
        {
            this.listener = listener;
            var prices = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Purchasing", "prices.json")));
            products = new ProductCollection
            {
                all = builder.productIds.Select(id =>
                {
                    var price = prices[id.Substring(id.LastIndexOf('.') + 1)];
                    return new Product
                    {
                        definition = new ProductDefinition { id = id },
                        metadata = new ProductMetadata { localizedPrice = (decimal)price["price"], isoCurrencyCode = (string)price["currency"] }
                    };
                }).ToArray()
            };
        }

        internal static void Open(IStoreListener listener, ConfigurationBuilder builder)
        {
            current = new StandInStore(listener, builder);
            listener.OnInitialized(current, current);
        }

        // The test's hook: the store of the last Initialize reports the product as paid.
        public static void ApprovePurchase(string productId)
        {
            current.listener.ProcessPurchase(new PurchaseEventArgs(current.products.WithID(productId)));
        }

        public void InitiatePurchase(string productId)
        {
            Debug.Log("Store: " + productId + " not paid");
            try
            {
                listener.OnPurchaseFailed(products.WithID(productId), PurchaseFailureReason.UserCancelled);
            }
            catch (Exception e)
            {
                // The answer comes from the store, not from the game's call, so the listener's exception is only printed.
                Debug.LogException(e);
            }
        }

        public T GetExtension<T>()
        {
            return (T)(object)this;
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            Debug.Log("Store: restore, nothing to restore");
            callback(true);
        }
    }
}
