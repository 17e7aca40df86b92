/*
 * Presentation side of rewarded videos. It toggles a loading view and, when no ad is available,
 * shows an OK-only confirmation popup, tracking both its display and the OK click.
 */
using Blackjack.Configuration;
using Blackjack.Game.UI;
using Blackjack.Player;
using Manifesto.UI.Popup;
using UnityEngine;

public class RewardedVideoView : MonoBehaviour
{

    [SerializeField] private LoadingView loadingView;
    [SerializeField] private PopupControlBehaviour popupControlBehaviour;

    public void ShowLoadingView()
    {
        loadingView.Enable(true);
    }

    public void HideLoadingView()
    {
        loadingView.Disable();
    }

    public void ShowAdExpiredPopup(string currentScreen)
    {
        TrackingManager.SendRewardedAdEvent("no_ads_available_show", Wallet.Instance.Balance, currentScreen);

        // The popup comes from popupControlBehaviour. SetData wires OnOkButtonClick as its confirm
        // action, and SetButtons limits it to the OK button.
        ConfirmationPopup confirmationPopup = popupControlBehaviour.ShowPopup<ConfirmationPopup>();

        confirmationPopup.SetData("popup.no.ads.available.title".Localize(), "popup.no.ads.available.message".Localize(), OnOkButtonClick);
        confirmationPopup.SetButtons(ConfirmationPopup.PopupButtons.OK);
    }

    private void OnOkButtonClick()
    {
        TrackingManager.SendUserEvent("click_no_ads_ok", "no_ads_available_popup");
    }

}
