/*
 * Shows one purchasable chip package in the store list and passes its button clicks to callbacks
 * supplied by the owner. SetData must run first. It caches the package, its item and the two
 * actions, then fills the icon, chip count, price, ribbon and flag from the item's payload and the
 * package flags. If the store reports a pending purchase for the item, the restore panel replaces
 * the ribbon and flag. Purchase and restore clicks hand the cached item back to the matching
 * callback.
 */
using System;
using Blackjack.Configuration;
using Blackjack.Store;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Blackjack.Menu.UI
{
    public class StoreItemView : MonoBehaviour
    {
        [SerializeField] private StoreItemIconProvider iconProvider;
        [SerializeField] private Image image;
        [SerializeField] private TextMeshProUGUI chipsCount;
        [SerializeField] private TextMeshProUGUI purchaseButton;
        [SerializeField] private GameObject ribbon;
        [SerializeField] private TextMeshProUGUI ribbonText;
        [SerializeField] private GameObject flag;
        [SerializeField] private TextMeshProUGUI flagText;
        [SerializeField] private GameObject restoreContainer;

        // Variables
        private StorePackage storePackage;
        /// <summary>
        /// Cached from package.StoreItem so that clicks and the StoreItem property use the item
        /// without going back through the package.
        /// </summary>
        private StoreItem storeItem;

        public StoreItem StoreItem
        {
            get { return storeItem; }
        }

        // Actions
        private Action<StoreItem> onClickPurchase;
        private Action<StoreItem> onClickRestore;

        // Set data
        public void SetData(StorePackage package, Action<StoreItem> purchaseAction, Action<StoreItem> restoreAction)
        {
            // The package is kept because LoadStoreItem reads its IsMostPopular and IsBestValue
            // flags.
            storePackage = package;
            storeItem = package.StoreItem;
            onClickPurchase = purchaseAction;
            onClickRestore = restoreAction;
            LoadStoreItem();
            // Store.Store names the Store type in the Blackjack.Store namespace, because inside
            // Blackjack.Menu.UI a bare Store resolves to that namespace. The check runs after
            // LoadStoreItem so the restore panel can hide the ribbon and flag that step may have
            // left visible.
            if (Store.Store.Instance.IsPendingPurchase(storeItem))
            {
                LoadRestoreContainer();
            }
        }

        // Events
        public void OnClickPurchase()
        {
            if (onClickPurchase != null)
            {
                onClickPurchase(storeItem);
            }

            // The click is tracked even when no purchase callback was set.
            TrackingManager.SendPurchaseClickEvent("click_purchase", "store", storeItem.ID, storeItem.Payload.Chips.ToString(), "chips");
        }
        
        public void OnClickRestore()
        {
            if (onClickRestore != null)
            {
                onClickRestore(storeItem);
            }
        }

        /// <summary>
        /// Loads the store item.
        /// </summary>
        private void LoadStoreItem()
        {
            // Load icon
            image.sprite = iconProvider.GetIcon(StoreItem.Payload.IconID);

            // Set chips count
            chipsCount.text = storeItem.Payload.GetLocalizedChips();

            // Loading price
            if (storeItem.isLoaded)
            {
                // Until the item's price has loaded, the button falls back to the localized "buy"
                // label.
                purchaseButton.text = storeItem.GetLocalizedPriceString();
            }
            else
            {
                purchaseButton.text = "buy".Localize();
            }

            // Load ribbon
            if (storeItem.Payload.Discount > 0)
            {
                // Discount is a fraction that is scaled to a percent for the format, e.g. 0.25
                // becomes 25.
                ribbonText.text = string.Format("popup.store.discountformat".Localize(), storeItem.Payload.Discount * 100);
            }
            else
            {
                ribbon.gameObject.SetActive(false);
            }
            
            // Load flag
            if (!storePackage.IsMostPopular && !storePackage.IsBestValue)
            {
                // The flag stays visible when either IsMostPopular or IsBestValue is set.
                flag.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Loads the restore container.
        /// </summary>
        private void LoadRestoreContainer()
        {
            restoreContainer.gameObject.SetActive(true);
            ribbon.gameObject.SetActive(false);
            flag.gameObject.SetActive(false);
        }
    }
}
