/*
 * Polls the store offer manager every frame and drives a badge that is shown while an offer is
 * active. When an offer first becomes active, it fetches the offer and its finish date, fills the
 * title and icon, and fires the show trigger. While the offer stays active it refreshes the
 * countdown, and once the offer ends it fires the hide trigger. The hasActiveOffer flag makes each
 * trigger fire once per transition rather than every frame. Clicking the badge opens the store and
 * records which kind of offer was tapped on which scene.
 */
using System;
using Blackjack.Configuration;
using Blackjack.Store;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class OfferBadge : MonoBehaviour
{
    private const string ANIMATOR_OFFER_SHOW = "OFFER_BADGE_SHOW";
    private const string ANIMATOR_OFFER_HIDE = "OFFER_BADGE_HIDE";
    [SerializeField] private Animator animator;
    [SerializeField] private StoreItemIconProvider iconProvider;
    [SerializeField] private TextMeshProUGUI title;
    [SerializeField] private Image image;
    [SerializeField] private TextMeshProUGUI timer;
    private bool hasActiveOffer;
    private StoreOffer storeOffer;
    private DateTime storeOfferFinishDate;

    private void Update()
    {
        if (!hasActiveOffer)
        {
            if (StoreOfferManager.Instance.HasActiveOffer())
            {
                hasActiveOffer = true;
                // The finish date is read once here and reused by every countdown refresh.
                storeOffer = StoreOfferManager.Instance.GetActiveOffer(out storeOfferFinishDate);
                LoadActiveOffer();
                animator.SetTrigger(ANIMATOR_OFFER_SHOW);
            }
        }
        else
        {
            if (StoreOfferManager.Instance.HasActiveOffer())
            {
                UpdateRemainingTimeText();
            }
            else
            {
                hasActiveOffer = false;
                animator.SetTrigger(ANIMATOR_OFFER_HIDE);
            }
        }
    }

    /// <summary>
    /// Loads the active offer.
    /// </summary>
    private void LoadActiveOffer()
    {
        if (storeOffer is StoreOfferStarter)
        {
            title.text = "starter.offer.icon.name".Localize();
        }
        else
        {
            title.text = "special.offer.icon.name".Localize();
        }
        // The warp is applied after the text changes so that the curved layout matches the new
        // title.
        title.GetComponent<TMPro.Examples.WarpText>().ApplyTextWarp();
        image.sprite = iconProvider.GetIcon(storeOffer.StoreItem.Payload.IconID);
    }

    private void UpdateRemainingTimeText()
    {
        // Remaining time is the finish date minus the unbiased clock. Hours use the int of
        // TotalHours so they do not wrap, e.g. 26 h 5 min 3 s shows as 26:05:03. At or past zero
        // the text is left unchanged.
        TimeSpan ts = new TimeSpan(storeOfferFinishDate.Ticks - UnbiasedTime.Instance.Now().Ticks);
        if (ts.TotalSeconds > 0)
        {
            timer.text = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)ts.TotalHours, ts.Minutes, ts.Seconds);
        }
    }

    public void OnClickBadge()
    {
        NavigationManager.LoadStore();

        string eventName;
        string screen = GetScreen();
        if (storeOffer is StoreOfferStarter)
        {
            eventName = "click_starter_offer_badge";
        }
        else
        {
            eventName = "click_special_offer_badge";
        }
        TrackingManager.SendUserEvent(eventName, screen);
    }
    
    /// <summary>
    /// Maps the active scene name to the screen label sent with tracking; any other scene reports
    /// "unknown".
    /// </summary>
    private string GetScreen()
    {
        switch (SceneManager.GetActiveScene().name)
        {
            case "Menu":
                return "lobby";
            case "Game":
                return "game";
            default:
                return "unknown";
        }
    }
}
