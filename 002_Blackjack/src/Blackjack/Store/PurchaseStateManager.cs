using UnityEngine;
using UnityEngine.Purchasing;

namespace Blackjack.Store
{
	public class PurchaseStateManager
	{
        UnityIapBridge iapBridge;
        IAPValidator validator;
        PurchaseStateDAO purchaseStateDAO;

		public PurchaseStateManager (UnityIapBridge unityIapBridge, IAPValidator validator)
		{		
            iapBridge = unityIapBridge;
            this.validator = validator;
            purchaseStateDAO = new PurchaseStateDAO();

            // Listen for all purchases
            iapBridge.onProcessPurchaseCallback  += OnProcessPurchase;
            iapBridge.onPurchaseCancelledCallback += OnPurchaseCancel;
            iapBridge.onPurchaseFailedCallback += OnPurchaseFail;

            // Listen for all purchase validations
            this.validator.onValidateSuccessCallback   += OnValidationSuccess;
            this.validator.onValidateDuplicatedCallback += OnValidationDuplicated;
            this.validator.onValidateFailedCallback    += OnValidationFail;
            this.validator.onValidateErrorCallback     += OnValidationError;
        }


        private void OnDestroy()
        {
            iapBridge.onProcessPurchaseCallback       -= OnProcessPurchase;
            iapBridge.onPurchaseCancelledCallback     -= OnPurchaseCancel;
            iapBridge.onPurchaseFailedCallback        -= OnPurchaseFail;

            validator.onValidateSuccessCallback       -= OnValidationSuccess;
            validator.onValidateDuplicatedCallback    -= OnValidationDuplicated;
            validator.onValidateFailedCallback        -= OnValidationFail;
            validator.onValidateErrorCallback         -= OnValidationError;
        }
        

        public PurchaseProcessingResult OnProcessPurchase(Product product, string storeJson)
        {
            purchaseStateDAO.SavePurchase(product, PurchaseState.PendingValidation);
            
            // We want to validate the purchase
            // So we return PurchaseProcessingResult.Pending instead of PurchaseProcessingResult.Complete
            return PurchaseProcessingResult.Pending;
        }

        public void OnPurchaseFail(Product product, string failureReason)
        {
            // If the payment fails, we just remove it. The user won't be able to 
            // try the purchase again
            purchaseStateDAO.RemovePurchase(product);
        }

        public void OnPurchaseCancel(Product product)
        {
            // If the user cancels the intent of payment, we just remove it. The 
            // user won't be able to try the purchase again
            purchaseStateDAO.RemovePurchase(product);
        }

        public PurchaseState GetPurchaseState(Product product)
        {
            return purchaseStateDAO.GetPurchaseState(product);
        }
        

        public void OnValidationSuccess(Product product)
        {
            purchaseStateDAO.CompletePurchase(product);
        }

        public void OnValidationFail(Product product, string failureReason)
        {
            // Validation is strict, by service, validation must exist
            // if user fails validation, just strict clean the purchase
            purchaseStateDAO.RemovePurchase(product);
        }

        public void OnValidationDuplicated(Product product, string failureReason)
        {
            purchaseStateDAO.RemovePurchase(product);
        }

        public void OnValidationError(Product product, string failureReason)
        {
        }
    }
}
