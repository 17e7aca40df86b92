/*
 * Runs the lobby screen. Start shows the login-dependent name and photo, queues the reward, offer
 * and welcome popups, and creates the daily-quest handler. It then hands the play action to the
 * mode selector, syncs the background and theme music, and may schedule an unlocked-casino coach
 * mark. Each frame, Update handles Escape and then shows at most one of the play tutorial, the
 * match-stats popup or the daily-quests intro, in that priority. The gameMode field is written
 * only by UpdateCurrentGameMode and read by OnPlayButton, which either shows a shortage popup,
 * opens a category, or starts a match. The two static fields keep their values after this object
 * is destroyed, so they carry over to later lobby visits.
 */
using System;
using System.Collections;
using Blackjack.Configuration;
using Blackjack.Game;
using Blackjack.Game.UI;
using Blackjack.Menu.UI;
using Blackjack.Player;
using Blackjack.Store;
using DG.Tweening;
using Manifesto.Audio;
using Manifesto.Data;
using Manifesto.GameModes;
using Manifesto.GameModes.Data;
using Manifesto.UI;
using Manifesto.UI.Popup;
using UnityEngine;
using UnityEngine.UI;

namespace Blackjack.Menu
{
	public class MainMenu : MonoBehaviour
	{
		/// <summary>
		/// Supplies the mode under the current scroll page and calls back when a mode's button is
		/// pressed.
		/// </summary>
		[SerializeField] private GameModeSelector selector;
		[SerializeField] private Image gameModeBG;

		[Header("Perfil Photo")]
		[SerializeField] private Image userPhoto;
		[SerializeField] private MatchStatsPreview matchStatsPrefab;

		[SerializeField] private GameModesConfig gameModesConfig;

		[SerializeField] private PaginatedScrollRect gameModesScroll;
		[SerializeField] private Transform coachMarkContainer;
		[SerializeField] private CasinoUnlockCoachMark casinoUnlockCoachMarkPrefab;

		[SerializeField] private StoreOfferImagesDatabase storeOfferImagesDatabase;

		[Header("Play Game Tutorial")]
		[SerializeField] private Transform playGameCoachMarkParent;
		[SerializeField] private PlayGameCoachMark playGameCoachMarkPrefab;

		[Header("Daily Quests Tutorial")]
		[SerializeField] private Transform dailyQuestCoachMarkContainer;
		[SerializeField] private DailyQuestsCoachMark dailyQuestsCoachMarkPrefab;
		[SerializeField] private RectTransform dailyQuestsOptionIcon;

		[Header("Popup Control")]
		[SerializeField] private PopupControlBehaviour popupControlBehaviour;

		private GameMode gameMode;
		private PlayerModel player;
		private OverallMenu menu;
		private OverallProfile profile;
		private DateTime lastMatchShown;

		private PlayGameCoachMark playGameCoachMark;
		private DailyQuestsCoachMark dailyQuestsCoachMark;

		/// <summary>
		/// Kept static so a later lobby instance can see whether the theme source from an earlier
		/// one still exists and what it holds.
		/// </summary>
		private static AudioSource musicSource;
		/// <summary>
		/// Static, so the session-count check in CheckOfferPopup can pass at most once per run of
		/// the application, however often the lobby reloads.
		/// </summary>
		private static bool hasOfferPopupShown = false;

		void Start ()
		{
			// Unsubscribed in OnDestroy so a destroyed lobby is not called back.
			SocialPlayerManager.Instance.onSocialUserLoginResponse += OnFBLoginResponse;

			// Called once directly so the name and photo match the current login state without
			// waiting for an event.
			OnFBLoginResponse ();

			// The offer check runs only after the periodic reward popup closes, or at once when
			// there is none, so the two popups never open together.
			CheckPeriodicReward (() => 
			{
				CheckOfferPopup ();
			});

            CheckFirstTimeReward();

            CheckNewDailyQuests();

			// The mode passed to the callback is ignored; OnPlayButton acts on the gameMode field
			// instead.
			selector.Init (mode =>
            {
                OnPlayButton();
            });

			// Must follow selector.Init, because GetCurrentGameMode indexes views that Init
			// creates.
			UpdateCurrentGameMode ();

			// Unity's null check is also true when the remembered source has been destroyed, so a
			// new theme source is started and remembered.
			if (!musicSource) 
			{
				musicSource = AudioManager.Instance.Play (AudioManager.Instance.Data.GameTheme);
			} 
			else 
			{
				AudioClip currentClip = musicSource.clip;
				AudioClip gameTheme = AudioManager.Instance.Data.GameTheme.audio;

				// Restarts the theme only when the remembered source holds a different clip. The
				// result of this Play call is not stored.
				if (currentClip != gameTheme) 
				{
					AudioManager.Instance.Play (AudioManager.Instance.Data.GameTheme);
				}
			}

			TrackingManager.SendScreenTrackingEvent ("home_screen_opened");

            //check for unlocked casino coach mark
			GameMode unlockedCasino = gameModesConfig.GetHighestUnlockedCasino ();

			// Shows the coach mark only when some casino is unlocked and its coach mark has not
			// been shown for that casino's Id.
			if (unlockedCasino != null && !casinoUnlockCoachMarkPrefab.HasCoachMarkShown (unlockedCasino.Id)) 
			{
				StartCoroutine (ShowUnlockedCasinoCoachMark (unlockedCasino));
			}
		}

		void OnDestroy()
		{
			SocialPlayerManager.Instance.onSocialUserLoginResponse -= OnFBLoginResponse;
		}

		void Update ()
		{
			if (VerifyBackButton()) 
			{
				OnBackButton ();
			}
            
            // The else-if chain shows at most one of the tutorial, the match stats or the
            // daily-quests intro per frame. The tutorial wins over the others.
            if (ShouldDisplayTutorial ()) 
			{
				// Once created, the coach mark makes ShouldDisplayPopup false, which blocks this
				// branch and the match-stats branch until the object is destroyed.
				if (playGameCoachMark == null) 
				{
					playGameCoachMark = Instantiate (playGameCoachMarkPrefab);
				}

				playGameCoachMark.ShowCoachMark (playGameCoachMarkParent, selector);

				TrackingManager.SendTutorialEvent ("tutorial_start", "tutorial", Wallet.Instance.Balance);
			} 
			else if (ShouldDisplayMatchStats ()) 
			{
				DisplayMatchStatsPopup ();

				// Clears the flag so the same stats are not shown again on the next frame.
				StatisticsManager.Instance.HasNewMatchStats = false;
			}
			else if (!popupControlBehaviour.IsShowingPopup 
					 && playGameCoachMark == null
					 && !dailyQuestsCoachMarkPrefab.HasCoachMarkShown()
					 && !dailyQuestsCoachMarkPrefab.HasIntroCoachMarkShown())
			{
				// Shown only while nothing else is up and neither daily-quests coach mark has been
				// marked as shown.
				dailyQuestsCoachMark = Instantiate (dailyQuestsCoachMarkPrefab);
				dailyQuestsCoachMark.ShowIntroCoachMark (coachMarkContainer, dailyQuestsOptionIcon);
			}
		}

		private bool ShouldDisplayTutorial()
		{
			return ShouldDisplayPopup() && PlayGameCoachMark.ShouldDisplayCoachMark ();
		}

		private bool ShouldDisplayMatchStats()
		{
			// Stats count as worth showing only with at least one round. Null stats give 0 rounds.
			// For example, 3 rounds with HasNewMatchStats set and no popup open gives true.
			bool hasRoundsPlayed = false;
			int matchRounds = 0;

			MatchStats stats = StatisticsManager.Instance.GetMatchStats();

			if (stats != null) 
				matchRounds = stats.rounds;

			if (matchRounds > 0) {
				hasRoundsPlayed = true;
			}

			bool shouldDisplay = ShouldDisplayPopup() && StatisticsManager.Instance.HasNewMatchStats && hasRoundsPlayed;

			return shouldDisplay;
		}

		private bool ShouldDisplayPopup()
		{
			// A destroyed play coach mark compares equal to null under Unity's rules, so it stops
			// blocking popups.
			return !popupControlBehaviour.IsShowingPopup && playGameCoachMark == null;
		}

		private void CheckFirstTimeReward()
		{
			if (Wallet.Instance.Rewards.IsFirstTimePlay())
			{
				ShowWelcomePopup(Wallet.Instance.Rewards.FirstTimeReward);
			}
		}

        private void CheckNewDailyQuests()
        {
			GameMode highestUnlocked = gameModesConfig.GetHighestUnlockedCasino();
			// The handler instance is not kept, so only its construction matters here. 0 is passed
			// when no casino is unlocked.
			new DailyQuestHandler(highestUnlocked == null ? 0 : highestUnlocked.Id);
        }

		private void ShowWelcomePopup(int firstTimeReward)
        {
			Debug.Log("first time play");
			var popup = popupControlBehaviour.ShowPopup<WelcomePopup>();
			// The coins text is a localized format string whose placeholder receives the reward
			// amount.
			popup.SetData("popup.welcome.message".Localize(), string.Format("popup.welcome.coins".Localize(), firstTimeReward), firstTimeReward);
        }

		private void CheckOfferPopup()
		{
			// Needs exactly 2 sessions since the last cooldown, not 2 or more. The once-only flag
			// is set even when no offer ends up active.
			if(!hasOfferPopupShown && StoreOfferManager.Instance.TotalSessionsSinceLastCooldown == 2)
			{
				hasOfferPopupShown = true;

				StoreOfferPopupHandler offerHandler = new StoreOfferPopupHandler(popupControlBehaviour, storeOfferImagesDatabase, "menu", null);

				if(StoreOfferManager.Instance.HasActiveOffer())
				{
					offerHandler.ShowOfferPopup();
				}
			}
		}

		private void CheckPeriodicReward (Action onCloseAction)
		{
			// Also stores the player in the field. Save runs on both branches, so it persists
			// whatever the reward check may have changed.
			player = PlayerModel.Get ();

			if (Wallet.Instance.Rewards.CheckForPeriodicReward (player)) 
			{
				var popup = popupControlBehaviour.ShowPopup<PeriodicRewardPopup>();
				popup.SetData (Wallet.Instance.Rewards.PeriodicRewards, Wallet.Instance.Rewards.CurrentPeriodicReward, popupControlBehaviour);
		
				// The popup runs the continuation when it closes, which defers the offer check
				// until then.
				popup.OnCloseAction = onCloseAction;
			}
			else
			{
				if(onCloseAction != null)
				{
					onCloseAction.Invoke();
				}
			}

			player.Save ();
		}

		private void UpdateCurrentGameMode()
		{
			GameMode currentGameMode = selector.GetCurrentGameMode ();

			// False on the first call, because gameMode is still null, so the first background is
			// set without a fade.
			bool hasGameModeChanged = currentGameMode != gameMode && gameMode != null;
			
			gameMode = currentGameMode;
			
			if (gameModeBG) 
			{
				GameModeAssetData data = DataManager.Instance.Get<GameModeAssetDatabase> ().GetData (gameMode.Name);

				if (hasGameModeChanged) 
				{
					// Fades to dark grey at 0.8 alpha over 0.2s, swaps the sprite at the darkest
					// point, then fades back to white over 0.2s, for 0.4s in total.
					var seq = DOTween.Sequence ();

					seq.Append (gameModeBG.DOColor (new Color (0.4f, 0.4f, 0.4f, 0.8f), 0.2f).SetEase (Ease.InOutQuad));
					seq.AppendCallback (() => 
						{
							gameModeBG.sprite = data.BgImage;
						});
					seq.Append (gameModeBG.DOColor (Color.white, 0.2f).SetEase (Ease.InOutQuad));

					seq.Play ();
				}
				else
				{
					gameModeBG.sprite = data.BgImage;
				}
			}
		}

		public void OnDailyQuestsButtonClick()
		{
			NavigationManager.LoadDailyQuests("lobby");
			TrackingManager.SendUserEvent("click_daily_missions_icon", null, null);
		}

		public void OnPlayButton ()
		{
			// The mode is set before branching, so MinChips below is read only after this call.
			GameConfig.Instance.SetGameMode (gameMode);

			if (gameMode.Locked) 
			{
				// For example, MinChips 5000 with a balance of 3200 gives 1800 missing. An active,
				// loaded offer is shown only if it pays at least 1800 chips.
				int missingChips = GameConfig.Instance.MinChips - Wallet.Instance.Balance;
				StoreOfferManager.Instance.TriggerNotEnoughChips(missingChips);

				if (StoreOfferManager.Instance.HasActiveOffer())
				{
					DateTime offerEndDate;
					StoreOffer activeOffer = StoreOfferManager.Instance.GetActiveOffer(out offerEndDate);

					if (activeOffer.StoreItem.isLoaded)
					{
						int offerChips = activeOffer.StoreItem.Payload.Chips;

						if (offerChips >= missingChips)
						{
							StoreOfferPopupHandler offerHandler = new StoreOfferPopupHandler(popupControlBehaviour, storeOfferImagesDatabase, "lobby", gameMode.NameKey);
							offerHandler.ShowNotEnoughChipsOfferPopup();
							// Returning here skips the generic insufficient-coins popup.
							return;
						}
					}
				}

				// Reached when there is no active offer, the offer item is not loaded, or it pays
				// too few chips.
				var insufficientCoinsPopup = popupControlBehaviour.ShowPopup<InsufficientCoinsPopup>();
				insufficientCoinsPopup.SetData("popup.outofcoins.title".Localize(), "popup.outofcoins.entertable.message".Localize(), null);
			}
			else if(gameMode.IsCategory())
			{
				// A category swaps the pages to its children, so gameMode and the background are
				// refreshed for the child now on the current page.
				selector.EnterCurrentMode();
				UpdateCurrentGameMode();
			}
			else 
			{
				Debug.Log("Selected is " + gameMode.DisplayName + "- Name: " + gameMode.Name + "- NameKey: " + gameMode.NameKey);
				
				string playTable = gameMode.NameKey;

				TrackingManager.SendUserEvent("click_play", "lobby", playTable);
				TrackingManager.SendMatchEvent("match_start", "game", playTable, Wallet.Instance.Balance);
				
				//reset match statistics
				StatisticsManager.Instance.OnMatchStart (gameMode.Name);

				GameController.shouldStartMatchShuffleDeck = true;
				GameModeAssetData data = DataManager.Instance.Get<GameModeAssetDatabase> ().GetData (gameMode.Name);
				// Plays the table's theme before the game scene loads.
				AudioManager.Instance.Play (data.GameTheme);

				NavigationManager.LoadGame ();
			}
		}

		public void OnGameModeScroll (int mode)
		{
			AudioManager.Instance.Play (AudioManager.Instance.Data.SwipeScroll);
		}	

		private bool VerifyBackButton ()	
		{
			return Input.GetKeyDown (KeyCode.Escape);
		}	
		
		private void OnFBLoginResponse ()
		{
			PlayerModel player = PlayerModel.Get ();

			// For a guest, the name and photo are reset and saved, and the override sprite is
			// cleared so the image's own sprite shows.
			if (!SocialPlayerManager.Instance.IsLoggedIn) 
			{
				player.Name = "Guest";
				player.Photo = null;

				player.Save ();

				userPhoto.overrideSprite = null;
			}
			else
			{
				UserPhotosManager.Instance.RequestImage (player.Photo, userPhoto);
			}
		}
		
		private void OnBackButton ()
		{
			// Escape is ignored while the play tutorial is open.
			if(playGameCoachMark != null && playGameCoachMark.IsCoachMarkOpen)
			{
				return;
			}

			// Escape closes only the topmost popup, one per key press.
			if(popupControlBehaviour.IsShowingPopup)	// close topmost popup if popup is showing
			{
				var topPopup = popupControlBehaviour.TopmostPopup;
				topPopup.Close();
			}
			else if (NavigationManager.IsOnActiveScene (gameObject))
			{
				//show popup to ask for exiting
				var popup = popupControlBehaviour.ShowPopup<ConfirmationPopup>();
				popup.SetData("popup.exitgame.title".Localize(), "popup.exitgame.text".Localize(), () => 
					{
						Application.Quit ();
					});
			}
		}

		
		public void OnGameModeChanged (int mode)
		{
			Debug.Log("MainMenu: OnGameModeChanged");
			UpdateCurrentGameMode();
		}
		
		public void OnMenuButton ()
		{
			// The popup reference is kept, so repeated presses open no second menu. Once the popup
			// is destroyed, Unity's null check allows opening again.
			if (!menu) 
			{
				TrackingManager.SendUserEvent("click_menu", "lobby");
				menu = popupControlBehaviour.ShowPopup<OverallMenu>();
				menu.SetPopupControl(popupControlBehaviour);
			}
		}

		public void OnStoreButton ()
		{
			TrackingManager.SendUserEvent("click_store", "lobby");
			NavigationManager.LoadStore ();
		}

		public void OnStoreIconButton()
		{
			TrackingManager.SendUserEvent("click_store_icon", "lobby");
			NavigationManager.LoadStore();
		}

		public void OnProfileButton ()
		{
			// Same guard as the menu: at most one profile popup while the previous one still
			// exists.
			if (!profile) 
			{
				TrackingManager.SendUserEvent("click_profile", "lobby");
				profile = popupControlBehaviour.ShowPopup<OverallProfile>();
				profile.SetPopupControl(popupControlBehaviour);
			}
		}

		public void OnStatsButton()
		{
			TrackingManager.SendUserEvent("click_stats", "lobby");
			NavigationManager.LoadStatistics ();
		}

		/// <summary>
		/// Each exit path of the popup (success, error, cancel) destroys the preview it was given.
		/// On error, retrying calls this method again, which builds a fresh preview. Callers must
		/// first ensure the match stats are not null.
		/// </summary>
		private void DisplayMatchStatsPopup()
		{
			//read data for match stats
			MatchStats matchStats = StatisticsManager.Instance.GetMatchStats();
			int matchStartBalance = matchStats.matchStartBalance;
			int matchDeltaChips = matchStats.matchDeltaChips;
			int matchRounds = matchStats.rounds;
			int matchBlackjackCount = matchStats.blackjackCount;

			//create and setup preview
			MatchStatsPreview preview = Instantiate (matchStatsPrefab);
			preview.SetData (matchStartBalance, matchDeltaChips, matchRounds, matchBlackjackCount);

			//popup
			var page = popupControlBehaviour.ShowPopup<MatchStatsPopup>();
			page.SetMatchStatsPreview (preview);

			page.SetSuccessCallback(() => {
                var successPopup = popupControlBehaviour.ShowPopup<FBShareSucessPopup>();

				Destroy(preview.gameObject);
			});

			page.SetErrorCallback(() =>
			{
                var popup = popupControlBehaviour.ShowPopup<ConfirmationPopup>();
                popup.SetData("popup.share.title".Localize(), "popup.share.fail".Localize(), () =>
				{
					DisplayMatchStatsPopup();
				});

                Destroy(preview.gameObject);
			});

			page.SetCancelCallback(() =>{

				Destroy(preview.gameObject);
			});
		}

		private IEnumerator ShowUnlockedCasinoCoachMark(GameMode unlockedCasino)
		{
			// Defers the coach mark to the end of the current frame, after Start has returned.
			yield return new WaitForEndOfFrame ();

            UnlockedCasinoData unlockedCasinoData = new UnlockedCasinoData
			{
				UnlockedCasinoIndex = unlockedCasino.Id,
				UnlockedCasinoName = unlockedCasino.DisplayName,
				ConfirmButtonClickAction = () => 
				{
					// The casino's Id is used directly as the scroll page index.
					gameModesScroll.MoveToPage(unlockedCasino.Id, true);
				}
			};

            CasinoUnlockCoachMark casinoUnlockCoachMark = Instantiate (casinoUnlockCoachMarkPrefab);
			casinoUnlockCoachMark.ShowCoachMark(coachMarkContainer, unlockedCasinoData);
		}
	}
}
