/*
 * Timed store-offer popup. Callers fill its texts, image, prices and countdown through the
 * setters, then Show pauses the game. Update counts the countdown down in real time; when it
 * reaches zero it fires OnTimesUpListener once and switches the label to the last-chance text. The
 * purchase button notifies its listener and shows a loading view. Store events subscribed in Start
 * then close the popup on success, or hide the loading view on a failure, duplicate or cancel.
 * Close unsubscribes from the store and restores Time.timeScale to 1 if this popup paused it.
 */
using System;
using DG.Tweening;
using Blackjack.Configuration;
using Blackjack.Store;
using Manifesto.UI.Popup;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Blackjack.Game.UI
{
    public class OfferPopupViewHandler : GenericPopup
    {
        [SerializeField] private Text offerTypeTitle;
        [SerializeField] private Text message;
        [SerializeField] private Image packageImage;
        [SerializeField] private TextMeshProUGUI totalChipsText;
        [SerializeField] private Text limitedTimeText;
        [SerializeField] private Text discountPercentageText;
        [SerializeField] private Text normalPriceText;
        [SerializeField] private Text discountPriceText;
        [SerializeField] private LoadingView loadingView;

        public Action OnTimesUpListener;
        public Action OnPurchaseButtonClickListener;
        public Action OnCloseButtonClickListener;

        /// <summary>
        /// Latches to true on the first expiry, so Update stops counting and OnTimesUp fires only
        /// once.
        /// </summary>
        private bool isTimedUp;
        /// <summary>
        /// Seconds left. It stays at 0 unless SetOfferCountdown is called, and in that case the
        /// first Update expires the offer at once.
        /// </summary>
        private float currentTime;
        private bool shouldResume;
        private string limitedTimeLabel;

        private void Start()
        {
            AddStoreCallbacks();
            limitedTimeLabel = "popup.sale.countdown".Localize();
        }

        private void Update()
        {
            if (!isTimedUp)
            {
                // Unscaled time is needed because Show sets Time.timeScale to 0, and scaled delta
                // would freeze the countdown. Example: 90.0 s with a 0.5 s frame leaves 89.5 s,
                // and the label shows the localized prefix followed by 89.5 s as formatted by
                // TimeUtils.
                currentTime -= Time.unscaledDeltaTime;
                if (currentTime <= 0)
                {
                    // Clamps the value so that a frame which overshoots zero leaves no negative
                    // time.
                    currentTime = 0;
                    OnTimesUp();
                    limitedTimeText.text = "labels.last.chance".Localize();
                }
                else
                {
                    limitedTimeText.text = limitedTimeLabel + " " + TimeUtils.TimeInSecondsToString(currentTime);
                }
            }
        }

        public override void Show()
        {
            if (Time.timeScale > 0)
            {
                Time.timeScale = 0;
                shouldResume = true;
            }

            base.Show();
        }

        public void SetOfferTypeTitle(string text)
        {
            if (offerTypeTitle != null)
            {
                offerTypeTitle.text = text;
            }
        }

        public void SetMessage(string text)
        {
            if (message != null)
            {
                message.text = text;
            }
        }

        public void OnPurchaseButtonClick()
        {
            if (OnPurchaseButtonClickListener != null)
            {
                OnPurchaseButtonClickListener();
            }

            // The loading view stays up until a store callback ends the attempt. Success closes
            // the popup; a failure, duplicate or cancel hides the view.
            loadingView.Enable(true);
        }

        public void OnCloseButtonClick()
        {
            if (OnCloseButtonClickListener != null)
            {
                OnCloseButtonClickListener();
            }

            loadingView.Disable();

            Close();
        }

        public override void Close()
        {
            // Removing a handler that is not subscribed does nothing in C#, so the second removal
            // in OnDestroy after Close is harmless.
            RemoveStoreCallbacks();

            if (shouldResume == true)
            {
                Time.timeScale = 1;
            }

            base.Close();
        }

        public void SetPackageImage(Sprite sprite)    // Setea la imagen de la tarjeta Oferta
        {
            if (packageImage != null)
            {
                packageImage.sprite = sprite;
            }
        }

        public void SetTotalChipsText(string totalChips)
        {
            // This setter has no null guard, so totalChipsText must be assigned.
            totalChipsText.text = totalChips;
        }

        public void SetDiscountPercentageText(int discountPercentage)
        {
            if (discountPercentageText != null)
            {
                // The localized format string supplies the surrounding text. A percentage of 25
                // fills its first placeholder as "25".
                discountPercentageText.text = string.Format("popup.store.sale.discountformat".Localize(), discountPercentage.ToString());
            }
        }

        public void SetNormalPriceText(string normalPrice)
        {
            if (normalPriceText != null)
            {
                normalPriceText.text = normalPrice;
            }
        }

        public void SetDiscountPriceText(string discountPrice)
        {
            if (discountPriceText != null)
            {
                discountPriceText.text = discountPrice;
            }
        }

        public void SetOfferCountdown(float remainingTime)
        {
            currentTime = remainingTime;
        }

        private void OnDestroy()
        {
            RemoveStoreCallbacks();
        }

        private void OnTimesUp()
        {
            isTimedUp = true;

            if (OnTimesUpListener != null)
            {
                OnTimesUpListener();
            }
        }

        /// <summary>
        /// Adds the store callbacks.
        /// </summary>
        private void AddStoreCallbacks()
        {
            // Duplicate, failed and cancelled purchases all go to OnPurchaseFailed, which only
            // hides the loading view.
            Store.Store.Instance.onPurchaseSuccessCallback += OnPurchaseSuccess;
            Store.Store.Instance.onPurchaseDuplicatedCallback += OnPurchaseFailed;
            Store.Store.Instance.onPurchaseFailedCallback += OnPurchaseFailed;
            Store.Store.Instance.onPurchaseCancelledCallback += OnPurchaseFailed;
        }

        /// <summary>
        /// Removes the store callbacks.
        /// </summary>
        private void RemoveStoreCallbacks()
        {
            Store.Store.Instance.onPurchaseSuccessCallback -= OnPurchaseSuccess;
            Store.Store.Instance.onPurchaseDuplicatedCallback -= OnPurchaseFailed;
            Store.Store.Instance.onPurchaseFailedCallback -= OnPurchaseFailed;
            Store.Store.Instance.onPurchaseCancelledCallback -= OnPurchaseFailed;
        }

        /// <summary>
        /// Called when [purchase success].
        /// </summary>
        private void OnPurchaseSuccess(string productId)
        {
            // Closing here also unsubscribes the store handlers and unpauses the game if this
            // popup paused it.
            Close();
        }

        private void OnPurchaseFailed()
        {
            loadingView.Disable();
        }
    }
}
