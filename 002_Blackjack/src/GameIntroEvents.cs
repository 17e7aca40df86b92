/*
 * Boots the app and picks the first screen. Awake registers the deep-link handler, starts
 * notifications, creates the core singletons and sets DOTween defaults. Start asks the platform
 * for the advertising id and tags the OneSignal user with it. When the intro animation ends, the
 * screen name from the last deep link chooses the store, the lobby with daily quests, or the lobby
 * alone.
 */
using UnityEngine;
using Blackjack.Configuration;
using Blackjack.Game;
using Blackjack.Game.Tutorial;
using Blackjack.Player;
using Blackjack.Store;
using DG.Tweening;
using Renvarix.AppEngine;
using Manifesto.Audio;
using Manifesto.GameModes;

public class GameIntroEvents : MonoBehaviour
{
    [SerializeField] private DeepLinkingResolver deepLinkingResolver;
    private string deepLinkingScreen;

    private void Awake()
    {
        deepLinkingResolver.OnDeepLinkReceived += HandleDeepLink;

        NotificationsManager.Init();

        // Initializes singletons
        var store = Store.Instance;
        var appEngine = AppEngine.Instance;
        var wallet = Wallet.Instance;
        var gameConfig = GameConfig.Instance;

        var data = AudioManager.Instance.Data;

        DOTween.Init();
        DOTween.defaultUpdateType = UpdateType.Normal;
        // Tweens ignore Time.timeScale, so they keep running when time is scaled down or set to
        // zero.
        DOTween.defaultTimeScaleIndependent = true;
        AppEngine.Instance.ExecuteTrigger("AdvertisingEvent_LazyInitialize");
    }

    private void Start()
    {
        Application.RequestAdvertisingIdentifierAsync(AdvertisingIdentifierResponse);
    }

    // Called by an animation event
    void OnGameIntroAnimationEnd()
    {
        new SafeScreenAreaController().ApplySafeArea();
        StoreOfferManager.Instance.TriggerNewSession();
        
        // Deep links are honoured only after the tutorial has been seen, so a new player always
        // lands in the lobby.
        if (TutorialController.HasSeenTutorial())
        {
            // Deep Linking
            if (deepLinkingScreen == NavigationManager.Scenes.Store.ToString())
            {
                NavigationManager.LoadStore();
            }
            else if (deepLinkingScreen == NavigationManager.Scenes.DailyQuests.ToString())
            {
                NavigationManager.LoadLobby();
                NavigationManager.LoadDailyQuests("game_intro");
            }
            else 
            {
                NavigationManager.LoadLobby();
            }
        }
        else
        {
            NavigationManager.LoadLobby();
        }
    }

    void AdvertisingIdentifierResponse(string advertisingId, bool trackingEnabled, string errorMsg)
    {
        if (!string.IsNullOrEmpty(advertisingId))
        {
            Debug.Log("[GameIntroEvents] AdvertisingIdentifierResponse: AdvertisingId: " + advertisingId);
            OneSignal.SendTag("advertising_id",advertisingId);
        }
        else
        {
            Debug.LogWarning("[GameIntroEvents] AdvertisingIdentifierResponse: The advertisingId is null or empty. trackingEnabled: " + trackingEnabled + " - erroMenssage:" + errorMsg);
        }
    }

    void HandleDeepLink(string screen)
    {
        Debug.Log("[GameIntroEvents] HandleDeepLink - " + screen);
        // The screen name is only stored here and is read when the intro animation ends. A link
        // that arrives after that point is not routed here.
        deepLinkingScreen = screen;
    }
}
