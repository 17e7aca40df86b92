/*
 * Shows the popup for the currently active store offer and sets up its contents and purchase
 * button. Both public entry points ask StoreOfferManager for the active offer and its end time and
 * pick a popup class by the offer's runtime type, special or starter. Each then raises a
 * PlayerPrefs show counter, sends a tracking event and calls SetOfferData to fill in prices,
 * image, chips, discount and countdown. If the offer's store item is not loaded yet, nothing is
 * shown and null is returned. The screenName and optional gameRoom from the constructor are passed
 * unchanged into every show event.
 */
using System;
using UnityEngine;
using Blackjack.Store;
using Blackjack.Game;
using Blackjack.Game.UI;
using Blackjack.Configuration;

public class StoreOfferPopupHandler
{
    /// <summary>
    /// Each popup kind keeps its own lifetime show count.
    /// </summary>
    private const string STARTER_OFFER_SHOW_COUNT_KEY = "STARTER_OFFER_SHOW_COUNT";
    private const string SPECIAL_OFFER_SHOW_COUNT_KEY = "SPECIAL_OFFER_SHOW_COUNT";
    private const string NO_CHIPS_OFFER_SHOW_COUNT_KEY = "NO_CHIPS_OFFER_SHOW_COUNT";

    private string gameRoom;
    private string screenName;

    private Manifesto.UI.Popup.PopupControlBehaviour popupControlBehaviour;
    private StoreOfferImagesDatabase storeOfferImagesDatabase;

    public StoreOfferPopupHandler(Manifesto.UI.Popup.PopupControlBehaviour popupControlBehaviour, StoreOfferImagesDatabase storeOfferImagesDatabase, string screenName, string gameRoom = null)
    {
        this.gameRoom = gameRoom;
        this.screenName = screenName;
        this.popupControlBehaviour = popupControlBehaviour;
        this.storeOfferImagesDatabase = storeOfferImagesDatabase;
    }

    /// <summary>
    /// Shown when the player lacks chips; both offer types share one no-chips counter and one
    /// tracking name.
    /// </summary>
    public OfferPopupViewHandler ShowNotEnoughChipsOfferPopup()
    {
        DateTime finishDate;
        StoreOffer storeOffer = StoreOfferManager.Instance.GetActiveOffer(out finishDate);
        OfferPopupViewHandler offerPopup = null;

        if (storeOffer.StoreItem.isLoaded)
        {
            if (storeOffer is StoreOfferSpecial)
            {
                offerPopup = popupControlBehaviour.ShowPopup<NotEnoughChipsSpecialOfferPopupViewHandler>();
                OnNoChipsOfferPopupShow(storeOffer.StoreItem);
            }
            else if (storeOffer is StoreOfferStarter)
            {
                offerPopup = popupControlBehaviour.ShowPopup<NotEnoughChipsStarterOfferPopupViewHandler>();
                OnNoChipsOfferPopupShow(storeOffer.StoreItem);
            }
            else
            {
                Debug.LogException(new Exception("StoreOfferPopupHandler.ShowNotEnoughChipsOfferPopup(): No such type for store offer."));
            }

            SetOfferData(storeOfferImagesDatabase, finishDate, "popup_no_chips_sale", storeOffer, offerPopup);
        }
        else
        {
            Debug.LogWarning(new Exception("StoreOfferPopupHandler.ShowNotEnoughChipsOfferPopup(): Store offer has not been loaded."));
        }

        return offerPopup;
    }

    /// <summary>
    /// The click handler built in SetOfferData captures the tracking name chosen here.
    /// </summary>
    public OfferPopupViewHandler ShowOfferPopup()
    {
        DateTime finishDate;
        StoreOffer storeOffer = StoreOfferManager.Instance.GetActiveOffer(out finishDate);
        OfferPopupViewHandler offerPopup = null;

        if (storeOffer.StoreItem.isLoaded)
        {
            string popupTrackingName = string.Empty;

            if (storeOffer is StoreOfferSpecial)
            {
                popupTrackingName = "popup_special_offer";
                offerPopup = popupControlBehaviour.ShowPopup<SpecialOfferPopupViewHandler>();
                OnSpecialOfferPopupShow(storeOffer.StoreItem);
            }
            else if (storeOffer is StoreOfferStarter)
            {
                popupTrackingName = "popup_starter_offer";
                offerPopup = popupControlBehaviour.ShowPopup<StarterOfferPopupViewHandler>();
                OnStarterOfferPopupShow(storeOffer.StoreItem);
            }
            else
            {
                Debug.LogException(new Exception("StoreOfferPopupHandler.ShowOfferPopup(): No such type for store offer."));
            }

            SetOfferData(storeOfferImagesDatabase, finishDate, popupTrackingName, storeOffer, offerPopup);
        }
        else
        {
            Debug.LogWarning(new Exception("StoreOfferPopupHandler.ShowOfferPopup(): Store offer has not been loaded."));
        }

        return offerPopup;
    }

    /// <summary>
    /// The title checks only for StoreOfferSpecial; every other offer gets the starter title.
    /// </summary>
    private void SetOfferData(StoreOfferImagesDatabase storeOfferImagesDatabase, DateTime finishDate, string popupTrackingName, StoreOffer storeOffer, OfferPopupViewHandler offerPopup)
    {
        if (storeOffer is StoreOfferSpecial)
        {
            offerPopup.SetOfferTypeTitle("popup.special.offer.title".Localize());
        }
        else
        {
            offerPopup.SetOfferTypeTitle("popup.starter.offer.title".Localize());
        }

        // The discounted text is the item's real price; the normal price shown next to it is
        // derived from it.
        offerPopup.SetDiscountPriceText(storeOffer.StoreItem.GetLocalizedPriceString());

        // Discount is a fraction, so the price before discount is Price / (1 - Discount). A price
        // of 4.99 at 0.5 gives 9.98, shown with two decimals after the currency symbol.
        double normalPriceDouble = (double)storeOffer.StoreItem.Price / (1.0d - storeOffer.StoreItem.Payload.Discount);

        string packagePrice = CurrecyUtils.GetCurrencyByCode(storeOffer.StoreItem.Currency) + String.Format("{0:f2}", normalPriceDouble);

        Sprite packageImageSprite = storeOfferImagesDatabase.GetImageByName(storeOffer.StoreItem.Payload.IconID);
        offerPopup.SetPackageImage(packageImageSprite);

        offerPopup.SetTotalChipsText(storeOffer.StoreItem.Payload.GetLocalizedChips());

        // The cast truncates: 0.5 shows 50 and 0.333 shows 33.
        offerPopup.SetDiscountPercentageText((int)(storeOffer.StoreItem.Payload.Discount * 100.0d));

        offerPopup.SetNormalPriceText(packagePrice);

        // Seconds until finishDate by UnbiasedTime; the value is negative if the offer has already
        // ended.
        float seconds = (float)(finishDate - UnbiasedTime.Instance.Now()).TotalSeconds;
        offerPopup.SetOfferCountdown(seconds);

        // The wallet balance is read when the button is clicked, not when the popup opened.
        offerPopup.OnPurchaseButtonClickListener = () =>
        {
            TrackingManager.SendPurchaseOfferClickEvent(
                popupTrackingName,
                storeOffer.StoreItem.ID, storeOffer.StoreItem.Payload.Chips.ToString(), "chips", storeOffer.StoreItem.Currency, Blackjack.Player.Wallet.Instance.Balance.ToString(), storeOffer.StoreItem.Price.ToString()
            );

            Blackjack.Store.Store.Instance.Purchase(storeOffer.StoreItem, true);
        };
    }

    /// <summary>
    /// GetInt defaults to 0, so the first show is reported as "1"; Save writes the count at once.
    /// </summary>
    private void OnStarterOfferPopupShow(StoreItem storeItem)
    {
        int showCount = PlayerPrefs.GetInt(STARTER_OFFER_SHOW_COUNT_KEY);
        showCount++;
        PlayerPrefs.SetInt(STARTER_OFFER_SHOW_COUNT_KEY, showCount);
        PlayerPrefs.Save();

        TrackingManager.SendStarterOfferShowEvent(screenName, gameRoom, showCount.ToString(),
                    storeItem.ID, storeItem.Payload.Chips.ToString(), "chips", storeItem.Currency, Blackjack.Player.Wallet.Instance.Balance.ToString(), storeItem.Price.ToString()
                );
    }

    private void OnSpecialOfferPopupShow(StoreItem storeItem)
    {
        int showCount = PlayerPrefs.GetInt(SPECIAL_OFFER_SHOW_COUNT_KEY);
        showCount++;
        PlayerPrefs.SetInt(SPECIAL_OFFER_SHOW_COUNT_KEY, showCount);
        PlayerPrefs.Save();

        TrackingManager.SendSpecialOfferShowEvent(screenName, gameRoom, showCount.ToString(),
                    storeItem.ID, storeItem.Payload.Chips.ToString(), "chips", storeItem.Currency, Blackjack.Player.Wallet.Instance.Balance.ToString(), storeItem.Price.ToString()
                );
    }

    private void OnNoChipsOfferPopupShow(StoreItem storeItem)
    {
        int showCount = PlayerPrefs.GetInt(NO_CHIPS_OFFER_SHOW_COUNT_KEY);
        showCount++;
        PlayerPrefs.SetInt(NO_CHIPS_OFFER_SHOW_COUNT_KEY, showCount);
        PlayerPrefs.Save();

        TrackingManager.SendNoChipsOfferShowEvent(screenName, gameRoom, showCount.ToString(),
                    storeItem.ID, storeItem.Payload.Chips.ToString(), "chips", storeItem.Currency, Blackjack.Player.Wallet.Instance.Balance.ToString(), storeItem.Price.ToString()
                );
    }
}
