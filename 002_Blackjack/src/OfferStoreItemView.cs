/*
 * Shows a timed store offer as a purchasable item with a live expiry countdown. SetData must be
 * called with the offer, its finish date and the purchase and restore callbacks. It fills the
 * icon, chip count, sale ribbon and price, then swaps in the restore panel if the store reports a
 * pending purchase. Update rewrites the countdown every frame from the finish date and the
 * unbiased clock. Clicks return the cached item to the supplied callbacks.
 */
using System;
using Blackjack.Configuration;
using Blackjack.Store;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OfferStoreItemView : MonoBehaviour
{
    [SerializeField] private StoreItemIconProvider iconProvider;
    [SerializeField] private Image image;
    [SerializeField] private TextMeshProUGUI chipsCount;
    [SerializeField] private TextMeshProUGUI purchaseButton;
    [SerializeField] private GameObject ribbon;
    [SerializeField] private TextMeshProUGUI ribbonText;
    [SerializeField] private GameObject flag;
    [SerializeField] private TextMeshProUGUI remainingTimeText;
    [SerializeField] private GameObject explodingChips;
    [SerializeField] private GameObject restoreContainer;
    private StoreOffer storeOffer;
    private StoreItem storeItem;
    private DateTime storeOfferFinishDate;

    // Actions
    private Action<StoreItem> onClickPurchase;
    private Action<StoreItem> onClickRestore;
    
    void Update()
    {
        // Until SetData runs, the finish date is DateTime's default, so the difference is negative
        // and the last-chance label shows.
        TimeSpan ts = new TimeSpan(storeOfferFinishDate.Ticks - UnbiasedTime.Instance.Now().Ticks);
        if (ts.TotalSeconds > 0)
        {
            // Hours come from the int of TotalHours, so a 30-hour remainder shows as 30, not 6.
            remainingTimeText.text = string.Format("labels.store.expire.time".Localize() + " {0:D2}:{1:D2}:{2:D2}", (int) ts.TotalHours, ts.Minutes, ts.Seconds);
        }
        else
        {
            remainingTimeText.text = "labels.last.chance".Localize();
        }
    }

    // Set data
    public void SetData(StoreOffer offer, DateTime offerFinishDate, Action<StoreItem> purchaseAction, Action<StoreItem> restoreAction)
    {
        storeOffer = offer;
        storeItem = offer.StoreItem;
        storeOfferFinishDate = offerFinishDate;
        onClickPurchase = purchaseAction;
        onClickRestore = restoreAction;
        LoadStoreItem();
        // Checked after LoadStoreItem so the restore panel can hide the ribbon, flag and exploding
        // chips that show by default.
        if (Store.Instance.IsPendingPurchase(storeItem))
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

        // The click is tracked even when no purchase callback is set.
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
        image.sprite = iconProvider.GetIcon(storeItem.Payload.IconID);

        // Set chips count
        chipsCount.text = storeItem.Payload.GetLocalizedChips();
        
        // Load ribbon
        ribbonText.text = string.Format("popup.store.sale.discountformat".Localize(), storeItem.Payload.Discount * 100);
        
        // Loading price
        if (storeItem.isLoaded)
        {
            // Without a loaded price, the button shows the localized "buy" label.
            purchaseButton.text = storeItem.GetLocalizedPriceString();
        }
        else
        {
            purchaseButton.text = "buy".Localize();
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
        explodingChips.SetActive(false);
    }
}
