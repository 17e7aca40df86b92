/*
 * Schedules and cancels device notifications and relays opened notifications to the game. Two
 * static handlers each own one reminder, a daily bonus and a roulette reward, and each cancels
 * before it schedules. NotificationsManager.Init subscribes to PushNotificationManager, then
 * starts OneSignal through it and starts the local handler. When a push is opened,
 * PushNotificationManager turns OneSignal's result into plain strings and sends a tracking event.
 * It then forwards the values to NotificationsManager, which tags them as a push and raises
 * OnNotificationOpen. The permission flow keeps its state in PlayerPrefs under the
 * "blackjack.notifications.lastpermission" key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Manifesto.UI.Popup;
using UnityEngine;

namespace Blackjack.Configuration
{
	public static class PeriodicRewardLocalNotificationHandler
	{
		private const int PERIODIC_REWARD_NOTIFICATION_ID = 5430;

		/// <summary>
		/// Cancelling first, under the same category string the new reminder uses, lets a repeat
		/// call replace the pending daily reminder rather than add a second one.
		/// </summary>
		public static void Schedule()
		{
			CancelPeriodicRewardNotification();
			SchedulePeriodicRewardNotification();
		}

		private static void SchedulePeriodicRewardNotification()
		{
			var id = PERIODIC_REWARD_NOTIFICATION_ID;
			var title = "notifications.daily.title".Localize();
			var message = "notifications.daily.message".Localize();
			var category = "daily_bonus";
			// The reminder fires one day after the moment it is scheduled, whenever that is.
			var triggerInSeconds = LocalNotificationHandler.DAY_IN_SECONDS;
			var notification = new LocalNotification(id, title, message, category, triggerInSeconds);
			LocalNotificationHandler.ScheduleNotification(notification);

			Debug.LogFormat("LocalNotificationManager: periodic reward notifications sheduled.");
		}

		private static void CancelPeriodicRewardNotification()
		{
			LocalNotificationHandler.CancelNotification("daily_bonus");
		}
	}

	public static class RouletteRewardLocalNotificationHandler
	{
		private const int ROULETTE_REWARD_NOTIFICATION_ID = 5431;

		/// <summary>
		/// nextReward is the time the roulette reward becomes available; the delay is measured from
		/// UnbiasedTime rather than the device clock.
		/// </summary>
		public static void Schedule(DateTime nextReward)
		{
			CancelRouletteRewardNotification();
			ScheduleRouletteRewardNotification(nextReward);
		}

		private static void ScheduleRouletteRewardNotification(DateTime nextReward)
		{
			var now = UnbiasedTime.Instance.Now();
			var id = ROULETTE_REWARD_NOTIFICATION_ID;
			var title = "notifications.roulette.title".Localize();
			var message = "notifications.roulette.message".Localize();
			var category = "roulette_reward";
			// The tick difference becomes whole seconds, with fractions cut off by the cast; for
			// example, a nextReward two hours after now gives 7200.
			var triggerInSeconds = (long) new TimeSpan(nextReward.Ticks - now.Ticks).TotalSeconds;
			var notification = new LocalNotification(id, title, message, category, triggerInSeconds);
			LocalNotificationHandler.ScheduleNotification(notification);
		}

		private static void CancelRouletteRewardNotification()
		{
			LocalNotificationHandler.CancelNotification("roulette_reward");
		}
	}

	public static class NotificationsManager
	{
		public enum NotificationType : int
		{
			LocalNotification = 0,
			PushNotification = 1
		}

		public delegate void OnNotificationOpenedCallback(NotificationType type, string id, string title,
			string body, Dictionary<string, string> data);

		/// <summary>
		/// Stored under the last-permission key in place of a date once the player confirms, so
		/// later checks skip date parsing.
		/// </summary>
		private const string NOTIFICATION_PERMISSION_GRANTED = "push_permission_granted";
		public static Action OnNotificationPermissionGranted;

		public static OnNotificationOpenedCallback OnNotificationOpen;

		/// <summary>
		/// The open handler is attached before PushNotificationManager.Init starts OneSignal, so it
		/// is already in place when the first opened push is reported.
		/// </summary>
		public static void Init()
		{
			ClearApplicationBadge();

			PushNotificationManager.OnPushNotificationOpen += OnPushNotificationOpen;

			PushNotificationManager.Init();
			LocalNotificationHandler.Init();
		}

		public static void RequestNotificationPermission()
		{
			// OneSignal shows the system prompt and reports the player's choice to the callback.
			OneSignal.PromptForPushNotificationsWithUserResponse(OnRequestNotificationsPermissionReponse);
		}

		static void OnRequestNotificationsPermissionReponse(bool accepted)
		{
			// The daily reminder is scheduled only when the player accepts; a refusal changes
			// nothing.
			if (accepted)
				PeriodicRewardLocalNotificationHandler.Schedule();
		}

		public static bool IsNotificationPermissionGranted()
		{
			return true;
		}

		/// <summary>
		/// A missing key means the player was never asked, so the popup shows. A stored date shows
		/// it again once PushPermissionsFrequency days have passed. For example, a decline 3 days
		/// ago with a frequency of 7 gives 3 &lt; 7, so it stays hidden until day 7. The granted
		/// marker hides it.
		/// </summary>
		public static bool ShouldShowNotificationPermissionExplanationPopup()
		{
			if (IsNotificationPermissionGranted ())
				return false;

			if (!PlayerPrefs.HasKey ("blackjack.notifications.lastpermission"))
				return true;

			var lastDate = PlayerPrefs.GetString ("blackjack.notifications.lastpermission");

			if (lastDate != NOTIFICATION_PERMISSION_GRANTED) {
				// Parses the string that the cancel handler wrote with DateTime.Today.ToString().
				var date = DateTime.Parse (lastDate);
				var days = (DateTime.Today - date).Days;

				if (days < GameConfig.Instance.AppConfig.PushPermissionsFrequency) 
					return false;
				else 
					return true;
			}

			return false;
		}

		public static void ShowNotificationPermissionExplanationPopup (PopupControlBehaviour popupControlBehaviour)
		{
		}

		/// <summary>
		/// Marks the player as having agreed, then opens the system prompt and tracks the
		/// acceptance with the stored count.
		/// </summary>
		static void OnNotificationPermissionExplanationConfirm()
		{
			PlayerPrefs.SetString ("blackjack.notifications.lastpermission", NOTIFICATION_PERMISSION_GRANTED);
			RequestNotificationPermission ();
			var count = PlayerPrefs.GetInt ("blackjack.notifications.permissionscount", 0);
			TrackingManager.SendPushPermissionEvent ("click_push_permission_accept", count);
		}
		/// <summary>
		/// Stores today's date, so the explanation popup waits PushPermissionsFrequency days before
		/// returning.
		/// </summary>
		static void OnPermissionExplanationCancel()
		{
			var today = DateTime.Today;
			PlayerPrefs.SetString ("blackjack.notifications.lastpermission", today.ToString());
			var count = PlayerPrefs.GetInt ("blackjack.notifications.permissionscount", 0);

			TrackingManager.SendPushPermissionEvent ("click_push_permission_decline", count);
		}

		static void OnPushNotificationOpen(string id, string title, string body, Dictionary<string, string> data)
		{
			NotificationOpen(NotificationType.PushNotification, id, title, body, data);
		}

		static void NotificationOpen(NotificationType type, string id, string title, string body, 
            Dictionary<string, string> data)
		{
			// No subscriber means the opened notification is dropped silently.
			if (OnNotificationOpen != null)
				OnNotificationOpen(type, id, title, body, data);
		}

		public static void ClearApplicationBadge()
		{
		}
	}


	public class PushNotificationManager
	{
		const string ONESIGNAL_APP_ID = "YOUR_ONESIGNAL_APP_ID";

		public delegate void OnPushNotificationOpenCallback(string id, string title, string body, Dictionary<string, string> data);

		public static OnPushNotificationOpenCallback OnPushNotificationOpen;

		public static void Init()
		{
            OneSignal.SetRequiresUserPrivacyConsent(false);

			// Turning off auto-prompting keeps the system dialog back until
			// RequestNotificationPermission asks for it.
			OneSignal
				.StartInit(ONESIGNAL_APP_ID, null)
				.Settings(new Dictionary<string, bool>() { { "kOSSettingsAutoPrompt", false } }) // disable auto native prompt
				.HandleNotificationOpened(HandleNotificationOpened)
				.EndInit();

			// Pushes that arrive while the app is in focus are not shown.
			OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.None;
			OneSignal.subscriptionObserver += SubscriptionObserver;
		}

		static void SubscriptionObserver (OSSubscriptionStateChanges stateChanges)
		{
            // Tracking runs only on a change to subscribed, when a push token is present in the
            // new state.
            if (stateChanges.to.subscribed)
            {
                var token = stateChanges.to.pushToken;
                TrackingManager.SendPushTokenRetrievedEvent(token);
                TrackingManager.SendNotificaionPermissionGrantedEvent(token);
            }
        }

		static void HandleNotificationOpened(OSNotificationOpenedResult result)
		{
			var notification = result.notification;
			var payload = notification.payload;
			var id = payload.notificationID;
			var title = payload.title;
			var body = payload.body;

			// Each additional-data value is turned into a string with ToString, so subscribers get
			// a flat string dictionary.
			var data = payload.additionalData.ToDictionary(pair => pair.Key, pair => pair.Value.ToString());

			TrackingManager.SendPushNotificationEvent("push_notification_open", id, title, body, data);

			// Tracking is sent first, even when nothing is subscribed to the open event.
			if (OnPushNotificationOpen != null)
				OnPushNotificationOpen(id, title, body, data);
		}
	}
}
