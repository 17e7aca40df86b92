/*
 * Data types for the store: purchasable items with their price and payload, timed offers that
 * point at an item by id, and packages that wrap an item with display flags. An item's price comes
 * from its Product once Set has run. Offers resolve their item through Store.Instance each time
 * they are read.
 */
using System;
using UnityEngine.Purchasing;
using UnityEngine;

namespace Blackjack.Store
{
	[Serializable]
	public class StoreItem
	{
        public string ID { get; set; }
        public string Name { get; set; }

        public decimal Price { get; set; }
        public string Currency { get; set; }

        public StoreItemPayload Payload;
        public bool isLoaded;
        public Product product;

        public StoreItem()
        {
            
        }

        // Asumes success callback to update price and currencie
        public void Set(Product product, bool sale = false)
        {
            // Set must run before GetLocalizedPriceString, since the fallback there reads this
            // product's metadata.
            this.isLoaded   = true;
            this.product    = product;
            this.Price      = product.metadata.localizedPrice;
            this.Currency   = product.metadata.isoCurrencyCode;
        }

        public string GetLocalizedPriceString()
        {
            // A supported currency gets its symbol from CurrecyUtils and the price with two
            // decimals, e.g. 4.99 becomes symbol plus "4.99". Any other code uses the store's own
            // localized string.
            if(CurrecyUtils.IsSupportedCurrencyCode(Currency))
            {
                string currencySymbol = CurrecyUtils.GetCurrencyByCode(Currency);
                return currencySymbol + String.Format("{0:f2}", this.Price);
            }

            return this.product.metadata.localizedPriceString;
        }
    }

    [Serializable]
    public class StoreItemPayload
    {
        public int      Chips;
        public string   IconID;
        public double   Discount;
        public double   LTVWeight;

        public StoreItemPayload()
        {
            
        }

        public string GetLocalizedChips()
        {
		    // N0 adds group separators and no decimals, e.g. 25000 shows as "25,000" under an
		    // English culture.
		    return String.Format("{0:N0}", this.Chips);
		}
    }

    public class StoreOffer
    {
        public double   Duration;
        public string   ItemID;
        
        public StoreItem StoreItem
        {
            get
            {
                // Looked up by ItemID on every access, not cached.
                return Store.Instance.GetStoreItem(this.ItemID);
            }
        }

        public StoreOffer()
        {

        }
    }

    public class StoreOfferSpecial : StoreOffer
    {
        /// <summary>
        /// Lifetime-value threshold a player must reach before StoreOfferManager picks this offer.
        /// </summary>
        public double UserLTV;

        public StoreOfferSpecial()
        {

        }
    }

    public class StoreOfferStarter : StoreOffer
    {
        public StoreOfferStarter()
        {

        }
    }

    public class StorePackage : StoreItem
    {
        /// <summary>
        /// The wrapped item that supplies the package's data; the flags only affect how it is
        /// shown.
        /// </summary>
        public StoreItem StoreItem;
        public bool      IsMostPopular;
        public bool      IsBestValue;

        public StorePackage(StoreItem storeItem, bool isMostPopular, bool isBestValue)
        {
            this.StoreItem     = storeItem;
            this.IsMostPopular = isMostPopular;
            this.IsBestValue   = isBestValue;
        }
    }
}
