/*
 * Lazily created singleton that wraps the Facebook SDK for login, logout, profile fetch and friend
 * invites. The constructor initializes the SDK and starts a coroutine on Runner. That coroutine
 * waits for initialization, then either fetches the profile or tags the player as logged out.
 * ToggleFBLogin starts the login or the logout coroutine depending on the current state. Each path
 * ends by raising onSocialUserLoginResponse, and LoginCancelled and LoginError describe the last
 * result. A successful profile fetch writes the name and photo URL into PlayerModel and stores the
 * id in PlayerID, and OneSignal tags mirror the login status.
 */
using System.Collections;
using System.Collections.Generic;
using Manifesto.Utils;
using UnityEngine;

namespace Blackjack.Player {
	public class SocialPlayerManager {
		private const float timeOut = 5f;

		private string playerID;

		private static SocialPlayerManager instance;

		public event SocialUserLoginResponse onSocialUserLoginResponse;

		private SocialPlayerManager() {
			// ActivateApp runs only once the SDK reports that initialization is complete.
			Facebook.Unity.FB.Init (delegate {
				Facebook.Unity.FB.ActivateApp ();
			});

			Runner.Instance.StartCoroutine(CheckLoginState());
		}

		public bool IsLoggedIn {
			get {
				if (!Facebook.Unity.FB.IsInitialized) {
					return false;
				}

				return Facebook.Unity.FB.IsLoggedIn;
			}
		}

		/// <summary>
		/// Polls once per frame until the SDK is ready, because IsLoggedIn reads false before then.
		/// </summary>
		private IEnumerator CheckLoginState() {
			while (!Facebook.Unity.FB.IsInitialized) {
				yield return null;
			}

			if (IsLoggedIn) {
				PostLoginInformationFetch ();
			} else {
				
				OneSignal.SendTag ("facebook_status", "logged out");

				if (onSocialUserLoginResponse != null) {
					onSocialUserLoginResponse ();
				}
			}
		}

		public bool LoginCancelled {
			get;
			set;
		}

		public bool LoginError {
			get;
			set;
		}

		private IEnumerator FBLogin() {
			while (!Facebook.Unity.FB.IsInitialized) {
				yield return null;
			}

			// Clears both flags before the SDK callback sets them, so a previous attempt's result
			// is not reported for this one.
			LoginError = false;
			LoginCancelled = false;

			Debug.Log("SocialPlayerManager: calling FBLogin.");

			var permissions = new List<string>();
			permissions.Add("public_profile");
			permissions.Add("user_friends");

			// The callback sets both flags before branching, and cancellation is checked before
			// error. Only success goes on to the profile fetch, which raises the event itself
			// later.
			Facebook.Unity.FB.LogInWithReadPermissions (permissions, result => {
				LoginCancelled = result.Cancelled;
				LoginError = !string.IsNullOrEmpty(result.Error);

				if (LoginCancelled){ 	
					Debug.Log("SocialPlayerManager: Login has been cancelled."); 

					if (onSocialUserLoginResponse != null) {
						onSocialUserLoginResponse ();
					}

				} else if (LoginError){ 
					Debug.Log("SocialPlayerManager: Error: " + result.Error);

					if (onSocialUserLoginResponse != null) {
						onSocialUserLoginResponse ();
					}

				} else {
					Debug.Log("SocialPlayerManager: Success: ");
					PostLoginInformationFetch ();
				}
			});
		}

		private IEnumerator FBLogout() {
			while (!Facebook.Unity.FB.IsInitialized) {
				yield return null;
			}

			Facebook.Unity.FB.LogOut ();

			// Waits until the SDK reports the session gone before tagging and notifying, so
			// listeners see IsLoggedIn as false.
			while(IsLoggedIn) {
				yield return null;
			}

			OneSignal.SendTag ("facebook_status", "logged out");

			if (onSocialUserLoginResponse != null) {
				onSocialUserLoginResponse ();
			}
		}

		public static SocialPlayerManager Instance {
			get {
				if (instance == null) {
					instance = new SocialPlayerManager ();
				}
				return instance;
			}
		}

		public string PlayerID {
			get {
				return playerID;
			}
			set {
				playerID = value;
			}
		}

		private void PostLoginInformationFetch() {
			OneSignal.SendTag ("facebook_status", "logged in");
			// UserCallBack parses the response; the picture URL arrives nested as
			// picture.data.url.
			Facebook.Unity.FB.API ("me?fields=id,name,picture.type(large)", Facebook.Unity.HttpMethod.GET, UserCallBack);
		}
			
		private void UserCallBack(Facebook.Unity.IGraphResult result) {
			LoginCancelled = result.Cancelled;
			LoginError = !string.IsNullOrEmpty(result.Error);

			if (!LoginCancelled && !LoginError){
				var id = 		(string)result.ResultDictionary["id"];
				var name = 		(string)result.ResultDictionary["name"];
				var picDic = 	(Dictionary<string,object>)result.ResultDictionary["picture"];

				var player = PlayerModel.Get ();
				player.Photo = (string) ((Dictionary<string,object>)picDic["data"])["url"];
				// Login and Name both receive the display name before the model is saved.
				player.Login = player.Name = name;
				player.Save();

				PlayerID = id;

				Debug.LogFormat ("Player name is {0}", player.Name);
			}

			// invoke the callback after everything is done so that the next view has all the updated data.
			if (onSocialUserLoginResponse != null) {
				onSocialUserLoginResponse ();
			}
		}

		public void InviteFriend() {
			if (IsLoggedIn) {
				string message = "facebook.invite".Localize ();

				Facebook.Unity.FB.AppRequest (
					message,
					null,
					null,
					null,
					null,
					string.Empty,
					string.Empty,
					delegate(Facebook.Unity.IAppRequestResult result) {
						Debug.Log (result.RawResult);
					}
				);
			}
		}

		public void ToggleFBLogin() {
			if (!IsLoggedIn) {
				Runner.Instance.StartCoroutine (FBLogin ());
			} else {
				Runner.Instance.StartCoroutine (FBLogout ());
			}
		}

		public delegate void SocialUserLoginResponse ();
	}
}
