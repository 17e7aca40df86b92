/*
 * The Unity IAP listener. Initialize registers every product as a consumable and hands this
 * object to UnityPurchasing; the store answers through the IStoreListener methods, which this
 * class passes on through its public delegate fields. A cancelled purchase goes to
 * onPurchaseCancelledCallback and any other failure to onPurchaseFailedCallback with the reason's
 * name. ProcessPurchase returns what onProcessPurchaseCallback answers, so a purchase stays pending
 * until ConfirmPendingPurchase is called for it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Blackjack.Store
{
    /// <summary>
    /// Keeps the controller and extensions that Unity IAP hands over on initialization. GetProduct,
    /// Purchase, ConfirmPendingPurchase and RestorePurchases all use them, so they work only after
    /// OnInitialized.
    /// </summary>
    public class UnityIapBridge : IStoreListener
    {
        /// <summary>
        /// Decides the processing result for each purchase; Store answers Pending.
        /// </summary>
        public Func<Product, string, PurchaseProcessingResult> onProcessPurchaseCallback;
        public Action<Product> onPurchaseCancelledCallback;
        public Action<Product, string> onPurchaseFailedCallback;
        public Action onInitializedCallback;
        public Action<string> onInitializeFailedCallback;

        /// <summary>
        /// Null until OnInitialized sets it.
        /// </summary>
        private IStoreController controller;
        private IExtensionProvider extensions;

        public void Initialize(IEnumerable<string> productIds)
        {
            // The standard purchasing module selects the store for the running platform.
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            foreach (string productId in productIds)
            {
                // Every ID is registered as a consumable, so a product can be bought again once
                // its purchase is confirmed.
                builder.AddProduct(productId, ProductType.Consumable);
            }

            UnityPurchasing.Initialize(this, builder);
        }

        public Product GetProduct(string productId)
        {
            // WithID returns null for an ID the controller does not hold.
            return controller.products.WithID(productId);
        }

        public void Purchase(string productId)
        {
            // The result arrives asynchronously through ProcessPurchase or OnPurchaseFailed.
            controller.InitiatePurchase(productId);
        }

        public void ConfirmPendingPurchase(Product product)
        {
            controller.ConfirmPendingPurchase(product);
        }

        public void RestorePurchases(Action<bool> callback)
        {
            // Uses the Apple extension; the callback receives whether the restore succeeded.
            extensions.GetExtension<IAppleExtensions>().RestoreTransactions(callback);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            Debug.Log("[UnityIapBridge] OnInitialized");

            this.controller = controller;
            this.extensions = extensions;

            if (onInitializedCallback != null)
            {
                onInitializedCallback();
            }
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("[UnityIapBridge] OnInitializeFailed - error: " + error);

            if (onInitializeFailedCallback != null)
            {
                // The reason is passed as its enum name, for example AppNotKnown.
                onInitializeFailedCallback(error.ToString());
            }
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            Product product = e.purchasedProduct;
            Debug.Log("[UnityIapBridge] ProcessPurchase - productId: " + product.definition.id + " transactionid: " + product.transactionID);

            if (onProcessPurchaseCallback != null)
            {
                // The receipt is passed separately even though it is also available on the
                // product.
                return onProcessPurchaseCallback(product, product.receipt);
            }

            // Without a handler the purchase is completed at once, with nothing validated or
            // credited.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            Debug.Log("[UnityIapBridge] OnPurchaseFailed - productId: " + product.definition.id + " reason: " + failureReason);

            // Only a user cancellation takes the cancel path. Any other reason, for example
            // PaymentDeclined, reaches onPurchaseFailedCallback as the string PaymentDeclined.
            if (failureReason == PurchaseFailureReason.UserCancelled)
            {
                if (onPurchaseCancelledCallback != null)
                {
                    onPurchaseCancelledCallback(product);
                }
            }
            else
            {
                if (onPurchaseFailedCallback != null)
                {
                    onPurchaseFailedCallback(product, failureReason.ToString());
                }
            }
        }
    }
}
