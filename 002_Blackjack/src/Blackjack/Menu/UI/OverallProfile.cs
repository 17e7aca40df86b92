/*
 * Runs the sliding profile menu, which shows the player's name and photo and lets the player log
 * in or out through the social manager, invite friends, or jump to ranking or the store. Awake
 * subscribes OnFBLoginResponse to the login response event and OnDestroy removes it, so the
 * handler runs after every login or logout attempt and once more from Start to set up the first
 * state. The tryingToLogin and tryingToLogout flags are set by the button handlers and read by
 * that handler, so only attempts the user started are tracked or get an error popup. A tap outside
 * the menu region, or a call to Close, plays the Hide animation and closes the popup only after it
 * ends.
 */
namespace Blackjack.Menu.UI
{
	using Blackjack.Configuration;
	using Blackjack.Game.UI;
	using Blackjack.Player;
	using Manifesto.UI.Popup;
	using System;
	using System.Collections;
	using UnityEngine;
	using UnityEngine.SceneManagement;
	using UnityEngine.UI;

	public class OverallProfile : GenericPopup
	{
		[SerializeField]
		private RectTransform menuRegion;

		[SerializeField]
		private Text login;

		[SerializeField]
		private Text loginButtonText;

		[SerializeField]
		private GameObject invite;

		[SerializeField]
		private Image userPhoto;

		private Animator slideAnimator;
		private Action exitCallback;
		/// <summary>
		/// Set in OnLoginButton just before the login toggle and cleared by the next
		/// OnFBLoginResponse, so a failure popup appears only for a login started from this screen.
		/// </summary>
		private bool tryingToLogin;
		private bool tryingToLogout;
		private PopupControlBehaviour popupControlBehaviour;

		private void Awake()
		{
			SocialPlayerManager.Instance.onSocialUserLoginResponse += this.OnFBLoginResponse;
		}

		private void OnDestroy()
		{
			SocialPlayerManager.Instance.onSocialUserLoginResponse -= this.OnFBLoginResponse;
		}

		private void Start()
		{
			this.slideAnimator = base.GetComponent<Animator>();

			var playerModel = PlayerModel.Get();
			playerModel.Save();

			// show logged user info
			this.login.text = playerModel.Name;
			UserPhotosManager.Instance.RequestImage(playerModel.Photo, this.userPhoto);
			// Calling the handler directly fits the name, photo and button text to the current
			// login state; both flags are still false here, so nothing is tracked.
			this.OnFBLoginResponse();

			// tracking
			TrackingManager.SendScreenTrackingEvent("profile_screen_opened");
		}

		private void Update()
		{
			// Taps are ignored while another popup, such as a confirmation, is above this one, so
			// dismissing it does not also close the menu.
			if (!this.IsTopmostPopup)
			{
				return;
			}

			var detectedTouch = false;
			if (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began)
			{
				detectedTouch = true;
			}

			if (!detectedTouch)
			{
				return;
			}

			// A tap that begins outside menuRegion closes the menu; taps inside it leave it open.
			var mousePos = Input.mousePosition;
			if (!RectTransformUtility.RectangleContainsScreenPoint(this.menuRegion, mousePos))
			{
				this.Close();
			}
		}

		public void SetPopupControl(PopupControlBehaviour popupControlBehaviour)
		{
			this.popupControlBehaviour = popupControlBehaviour;
		}

		public void SetExitCallback(Action callback)
		{
			this.exitCallback = callback;
		}

		/// <summary>
		/// Closing is split so the slide-out can play: Hide is triggered here and base.Close runs
		/// from ExitRoutine only once the animator's layer 0 is in the Hide state with
		/// normalizedTime at least 1, meaning one full play.
		/// </summary>
		public override void Close()
		{
			this.slideAnimator.SetTrigger("Hide");
			StartCoroutine(this.ExitRoutine());
		}

		private IEnumerator ExitRoutine()
		{
			// wait for animation
			yield return new WaitUntil(
				() => this.slideAnimator.GetCurrentAnimatorStateInfo(0).IsName("Hide")
			          && this.slideAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f);

			base.Close();
		}

		private void OnFBLoginResponse()
		{
			var playerModel = PlayerModel.Get();

			// When logged out, the saved profile falls back to a guest with no photo, so other
			// screens that load PlayerModel see the guest too.
			if (!SocialPlayerManager.Instance.IsLoggedIn)
			{
				playerModel.Name = "Guest";
				playerModel.Photo = null;
				playerModel.Save();

				this.userPhoto.overrideSprite = null;
				this.login.text = playerModel.Name;
				this.loginButtonText.text = "menu.login".Localize();

				// tracking
				if (this.tryingToLogin)
				{
					this.tryingToLogin = false;
					// A cancelled login and a failed one are told apart only in tracking; the user
					// sees the same failure popup for both.
					var status = SocialPlayerManager.Instance.LoginCancelled ? "login_cancel" : "login_error";
					TrackingManager.SendLoginEvent(status, "profile", "(facebook)");

					var popup = this.popupControlBehaviour.ShowPopup<ConfirmationPopup>();
					popup.SetData("popup.error.title".Localize(), "popup.error.loginfailed".Localize());
					popup.SetButtons(ConfirmationPopup.PopupButtons.OK);
				}

				if (this.tryingToLogout)
				{
					TrackingManager.SendLoginEvent("logout_sucess", "profile", "(facebook)", SocialPlayerManager.Instance.PlayerID);
				}

				// Cleared on every logged-out response, whether or not a logout was pending.
				this.tryingToLogout = false;
			}
			else
			{
				this.loginButtonText.text = "menu.logout".Localize();
				this.login.text = playerModel.Name;
				UserPhotosManager.Instance.RequestImage(playerModel.Photo, this.userPhoto);

				// tracking
				if (this.tryingToLogin)
				{
					TrackingManager.SendLoginEvent("login_sucess", "profile", "(facebook)", SocialPlayerManager.Instance.PlayerID);
				}

				this.tryingToLogin = false;
			}
		}

		public void OnExitButton()
		{
			if (this.exitCallback != null)
			{
				this.exitCallback();
			}
		}

		public void OnInviteButton()
		{
			TrackingManager.SendUserEvent("click_invite_friends", "profile");

			if (SocialPlayerManager.Instance.IsLoggedIn)
			{
				SocialPlayerManager.Instance.InviteFriend();
			}
			else
			{
				var popup = this.popupControlBehaviour.ShowPopup<ConfirmationPopup>();
				popup.SetData("popup.error.title".Localize(), "popup.error.notloggedin".Localize());
				popup.SetButtons(ConfirmationPopup.PopupButtons.OK);
			}
		}

		public void OnRankingButton()
		{
			TrackingManager.SendUserEvent("click_ranking", "profile");
			NavigationManager.LoadRanking();
		}

		public void OnStoreButton()
		{
			TrackingManager.SendUserEvent("click_store", "profile");

			// Inside the Game scene the menu closes itself before the store loads.
			var scene = SceneManager.GetActiveScene().name;
			if (scene == "Game")
			{
				this.Close();
			}

			NavigationManager.LoadStore();
		}

		public void OnLoginButton()
		{
			if (!SocialPlayerManager.Instance.IsLoggedIn)
			{
				// tracking
				TrackingManager.SendUserEvent("click_login", "profile");
				this.tryingToLogin = true;

				SocialPlayerManager.Instance.ToggleFBLogin();
			}
			else
			{
				// tracking
				TrackingManager.SendUserEvent("click_logout", "profile");

				var popup = this.popupControlBehaviour.ShowPopup<ConfirmationPopup>();

				var warningMessage = "popup.warning.logout".Localize();
				// The logout only happens in the confirm callback, so backing out of the popup
				// neither logs out nor sets tryingToLogout.
				popup.SetData("popup.warning.logouttitle".Localize(), warningMessage, () =>
				{
					this.tryingToLogout = true;
					SocialPlayerManager.Instance.ToggleFBLogin();
				});
			}
		}
	}
}
