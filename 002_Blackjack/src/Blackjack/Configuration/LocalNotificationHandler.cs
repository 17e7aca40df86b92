/*
 * Schedules and cancels device local notifications by tag. Scheduling goes through the native
 * plugin only when notification permission is granted. The id the plugin returns is saved under
 * the tag in a JSON dictionary kept in PlayerPrefs, so CancelNotification can later find it from
 * the tag alone. Init subscribes to the launch-from-notification event, which reports the tag
 * stored in the notification's user info to tracking.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using VoxelBusters.NativePlugins;

namespace Blackjack.Configuration
{
    public static class LocalNotificationHandler
    {
        /// <summary>
        /// 60 * 60 * 24 = 86400 seconds.
        /// </summary>
        public const int DAY_IN_SECONDS = 60 * 60 * 24;

        /// <summary>
        /// PlayerPrefs key holding the tag-to-id map as serialized JSON.
        /// </summary>
        static string SCHEDULED_NOTIFICATIONS_IDS = "scheduled_local_notification_ids";

        public static void Init()
        {
            CheckForNotifications();
        }

        public static void ScheduleNotification(LocalNotification localNotification)
        {
            bool notificationPermissionGranted = NotificationsManager.IsNotificationPermissionGranted();
            // Without permission, nothing is scheduled, stored or tracked.
            if (notificationPermissionGranted)
            {
                var info = new System.Collections.Generic.Dictionary<string, string>();
                // The tag travels in UserInfo so that OnLaunchedWithLocalNotification can read it
                // back.
                info["tag"] = localNotification.tag;

                CrossPlatformNotification.AndroidSpecificProperties androidProperties = new CrossPlatformNotification.AndroidSpecificProperties();
                androidProperties.ContentTitle = localNotification.title;
                androidProperties.Tag = localNotification.tag;

                CrossPlatformNotification notification = new CrossPlatformNotification();
                // FireDate is in local time: now plus secondsFromNow, so a delay of 3600 fires an
                // hour after this call.
                notification.FireDate = DateTime.Now.AddSeconds(localNotification.secondsFromNow);
                notification.AndroidProperties = androidProperties;
                notification.AlertBody = localNotification.message;
                notification.UserInfo = info;
                string id = NPBinding.NotificationService.ScheduleLocalNotification(notification);

                // A later call with the same tag replaces the id saved in the map.
                SaveScheduledNotificationId(localNotification.tag, id);
                Debug.LogFormat("LocalNotificationHandler - ScheduleNotification: tag - " + localNotification.Tag + " id - " + localNotification.Id + " secondsFromNow - " + localNotification.SecondsFromNow);
                TrackingManager.SendLocalNotificationEvent("local_notification_schedule", localNotification.Tag);
            }
        }

        public static void CancelNotification(string tag)
        {
            // An unknown tag is passed over, so cancelling a tag that was never scheduled only
            // logs.
            if (HasScheduledNotification(tag))
            {
                string id = GetScheduledNotificationId(tag);
                NPBinding.NotificationService.CancelLocalNotification(id);
            }
            Debug.LogFormat("LocalNotificationHandler - CancelNotification: " + tag);
        }
                
        private static void CheckForNotifications()
        {
            NotificationService.DidLaunchWithLocalNotificationEvent += OnLaunchedWithLocalNotification;
            Debug.LogFormat("LocalNotificationHandler - CheckForNotifications");
        }

        private static void HandleNotificationOpened(string extraData)
        {
            Debug.LogFormat("LocalNotificationHandler - HandleNotificationOpened" + extraData);
            if (!string.IsNullOrEmpty(extraData))
            {
                TrackingManager.SendLocalNotificationEvent("local_notification_open", extraData);
            }
        }

        private static void OnLaunchedWithLocalNotification(CrossPlatformNotification notification)
        {
            // Relies on the tag key that ScheduleNotification put into UserInfo.
            TrackingManager.SendLocalNotificationEvent("local_notification_open", notification.UserInfo["tag"].ToString());
        }

        #region Notification ID Storing 
        private static void SaveScheduledNotificationId(string tag, string id)
        {
            System.Collections.Generic.Dictionary<string, string> dict = null;
            // Reads, changes and writes back the whole map; a missing key or a null result starts
            // a new empty dictionary.
            if (PlayerPrefs.HasKey(SCHEDULED_NOTIFICATIONS_IDS))
            {
                dict = JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<string, string>>(PlayerPrefs.GetString(SCHEDULED_NOTIFICATIONS_IDS));
            }
            if (dict == null)
            {
                dict = new System.Collections.Generic.Dictionary<string, string>();
            }
            dict[tag] = id;
            PlayerPrefs.SetString(SCHEDULED_NOTIFICATIONS_IDS, JsonConvert.SerializeObject(dict));
        }

        private static bool HasScheduledNotification(string tag)
        {
            if (!PlayerPrefs.HasKey(SCHEDULED_NOTIFICATIONS_IDS))
            {
                return false;
            }
            System.Collections.Generic.Dictionary<string, string> dict = JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<string, string>>(PlayerPrefs.GetString(SCHEDULED_NOTIFICATIONS_IDS));
            return dict != null && dict.ContainsKey(tag);
        }

        private static string GetScheduledNotificationId(string tag)
        {
            // Callers check HasScheduledNotification first, because the indexer needs both the
            // prefs key and the tag to exist.
            var dict = JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<string, string>>(PlayerPrefs.GetString(SCHEDULED_NOTIFICATIONS_IDS));
            return dict[tag];
        }
        #endregion
    }
}
