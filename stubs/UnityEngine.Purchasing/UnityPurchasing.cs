// Stand-in for Unity IAP's entry point and store (UnityEngine.Purchasing.UnityPurchasing): no store here, every purchase ends unpaid.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StandInStore.Initialize(listener, builder);
        }
    }

    // The store behind UnityPurchasing. Answers come on the next frame, as the real store answers later.
    public static class StandInStore
    {
        // Only tests set this: purchases then reach ProcessPurchase with a fake Google Play receipt instead of failing.
        public static bool PaidForTests;

        // The store listing, by product id, set by the host: a product not listed here is not on sale.
        public static Dictionary<string, ProductMetadata> Metadata = new Dictionary<string, ProductMetadata>();

        // Transaction ids passed to ConfirmPendingPurchase.
        public static List<string> ConfirmedTransactions = new List<string>();

        private static List<Action> nextFrame = new List<Action>();
        private static int lastTransaction;

        static StandInStore()
        {
            EngineLoop.Ticked += RunNextFrame;
            EngineLoop.Resetting += () => nextFrame.Clear();
        }

        private static void Later(Action action)
        {
            nextFrame.Add(action);
        }

        private static void RunNextFrame()
        {
            var actions = new List<Action>(nextFrame);
            nextFrame.Clear();
            foreach (var action in actions)
                action();
        }

        internal static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = new List<Product>();
            foreach (var definition in builder.products)
            {
                ProductMetadata metadata;
                // A product absent from Metadata is dropped whatever the builder lists; if none is
                // left, initialization fails on the next tick.
                if (Metadata.TryGetValue(definition.id, out metadata))
                    products.Add(new Product(definition, metadata));
            }

            Later(() =>
            {
                if (products.Count == 0)
                {
                    Debug.Log("[IAP] initialize failed: NoProductsAvailable");
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                Debug.Log("[IAP] initialized with " + products.Count + " products");
                var controller = new Controller(listener, new ProductCollection(products));
                listener.OnInitialized(controller, controller);
            });
        }

        // A Google Play receipt holding what the game reads of it: Payload, its json, and there the order id and purchase token.
        private static string FakeGooglePlayReceipt(string orderId, string purchaseToken)
        {
            var purchaseData = new JObject();
            purchaseData["orderId"] = orderId;
            purchaseData["purchaseToken"] = purchaseToken;
            var payload = new JObject();
            payload["json"] = purchaseData.ToString(Newtonsoft.Json.Formatting.None);
            var receipt = new JObject();
            receipt["Payload"] = payload.ToString(Newtonsoft.Json.Formatting.None);
            return receipt.ToString(Newtonsoft.Json.Formatting.None);
        }

        private class Controller : IStoreController, IExtensionProvider, IAppleExtensions
        {
            private readonly IStoreListener listener;

            public Controller(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(string productId)
            {
                Product product = products.WithID(productId);
                if (product == null)
                {
                    Debug.LogError("[IAP] InitiatePurchase: unknown product");
                    return;
                }

                Later(() =>
                {
                    // Without PaidForTests each purchase fails as PaymentDeclined; Unity IAP would
                    // hand the purchase to the platform store instead.
                    if (!PaidForTests)
                    {
                        Debug.Log("[IAP] purchase " + product.definition.id + " not paid");
                        listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                        return;
                    }

                    lastTransaction++;
                    var purchaseToken = "standin-token-" + lastTransaction;
                    product.transactionID = purchaseToken;
                    product.receipt = FakeGooglePlayReceipt("GPA.STANDIN-" + lastTransaction, purchaseToken);
                    // The result is only logged: returning Pending makes this store deliver
                    // nothing again, unlike Unity IAP, which redelivers unconfirmed purchases
                    // after the next initialization.
                    var result = listener.ProcessPurchase(new PurchaseEventArgs(product));
                    Debug.Log("[IAP] purchase " + product.definition.id + " paid (test) " + product.transactionID + ": " + result);
                });
            }

            public void ConfirmPendingPurchase(Product product)
            {
                // Confirming only records the id, since this store keeps no pending state to
                // clear.
                ConfirmedTransactions.Add(product.transactionID);
                Debug.Log("[IAP] confirmed " + product.definition.id + " " + product.transactionID);
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                if (this is T extension)
                    return extension;
                return default(T);
            }

            // Nothing was ever bought here, so a restore succeeds with nothing restored.
            public void RestoreTransactions(Action<bool> callback)
            {
                Later(() =>
                {
                    Debug.Log("[IAP] restore transactions: nothing to restore");
                    callback(true);
                });
            }
        }
    }
}
