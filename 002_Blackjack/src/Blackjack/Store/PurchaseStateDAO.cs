/*
 * Keeps a per-product purchase state in PlayerPrefs, so a purchase still waiting for validation is
 * remembered across restarts. All states live in one dictionary, keyed by product definition id
 * and stored as a single JSON string. Each public method reads the whole dictionary, changes it
 * and writes it back. Because of that key, a product holds at most one state at a time; the
 * transaction id is only logged.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Blackjack.Store
{
	public class PurchaseStateDAO
	{
        /// <summary>
        /// PlayerPrefs key under which the whole id-to-state dictionary is saved as one JSON
        /// string.
        /// </summary>
        const string pendingPurchasesKey = "pendingPurchases";

		public PurchaseStateDAO ()
		{
		}

        /// <summary>
        /// Finishing a purchase and dropping it are the same storage step; only the log line
        /// differs.
        /// </summary>
        public void CompletePurchase(Product product)
        {
            Debug.Log("[PurchaseStateDAO] CompletePurchase - productId: " + product.definition.id + " transactionid: " + (product.transactionID ?? "null"));

            RemovePurchase(product);
        }

        public void SavePurchase(Product product, PurchaseState state)
        {
            Debug.Log("[PurchaseStateDAO] SavePurchase - productId: " + product.definition.id + " transactionid: " + (product.transactionID ?? "null") + " state: " + state.ToString());

            Dictionary<string, PurchaseState> pendingPurchases = GetPendindPurchasesList();
            // The indexer adds a new entry or overwrites the product's earlier state, so saving
            // twice leaves one entry with the latest state.
            pendingPurchases[product.definition.id] = state;

            SavePendindPurchasesList(pendingPurchases);
        }

        public void RemovePurchase(Product product)
        {
            Debug.Log("[PurchaseStateDAO] RemovePurchase - productId: " + product.definition.id + " transactionid: " + (product.transactionID ?? "null"));

            Dictionary<string, PurchaseState> pendingPurchases = GetPendindPurchasesList();
            // An id that is not present is skipped, but the list is still written back unchanged.
            if(pendingPurchases.ContainsKey(product.definition.id)) {
                pendingPurchases.Remove(product.definition.id);
            }
            SavePendindPurchasesList(pendingPurchases);
        }

        public PurchaseState GetPurchaseState(Product product) {

            Dictionary<string, PurchaseState> pendingPurchases = GetPendindPurchasesList();
            if (pendingPurchases.ContainsKey(product.definition.id)) {
                return pendingPurchases[product.definition.id];
            }
            // A product with no stored entry, for example one that was completed or removed,
            // reports Unknown.
            return PurchaseState.Unknown;
        }

        private void SavePendindPurchasesList(Dictionary<string, PurchaseState> purchases)
        {            
            string purchasesJson = JsonConvert.SerializeObject(purchases);
            PlayerPrefs.SetString(pendingPurchasesKey, purchasesJson);

            // This text exists only for the log line below; only the JSON string is persisted.
            string values = string.Empty;
            foreach(KeyValuePair<string, PurchaseState> item in purchases)
            {
                values += item.Key + "=" + item.Value + ", ";
            }

            Debug.Log("[PurchaseStateDAO] SavePendindPurchasesList: " + purchasesJson + " values: " + values);
        }

        private Dictionary<string, PurchaseState> GetPendindPurchasesList()
        {            
            // The "{}" default makes the first read, before anything is saved, return an empty
            // dictionary rather than failing to parse.
            string savedPendingPurchasesJson = PlayerPrefs.GetString(pendingPurchasesKey, "{}");
            Debug.Log("[PurchaseStateDAO] GetPendindPurchasesList: " + savedPendingPurchasesJson);

            return JsonConvert.DeserializeObject<Dictionary<string, PurchaseState>>(savedPendingPurchasesJson);
        }
    }
}
