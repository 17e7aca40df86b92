// Stand-in for VoxelBusters Cross Platform Native Plugins (local notifications): scheduled notifications are kept in a list and printed.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public class NPBinding
    {
        private static NotificationService notificationService = new NotificationService();

        public static NotificationService NotificationService
        {
            get { return notificationService; }
        }
    }

    public class NotificationService
    {
        public delegate void ReceivedNotificationResponse(CrossPlatformNotification notification);

        public static event ReceivedNotificationResponse DidLaunchWithLocalNotificationEvent;

        // Notifications scheduled and not cancelled (host/test inspection).
        public List<CrossPlatformNotification> ScheduledNotifications = new List<CrossPlatformNotification>();


        /// <summary>
        /// Nothing is registered with the device. The notification only joins
        /// ScheduledNotifications, and it is never delivered or removed when its FireDate passes,
        /// unlike the plugin, which hands it to the operating system.
        /// </summary>
        public string ScheduleLocalNotification(CrossPlatformNotification notification)
        {
            notification.id = Guid.NewGuid().ToString("N");
            ScheduledNotifications.Add(notification);
            Debug.Log("[LocalNotification] scheduled " + notification.id + " " + notification.FireDate.ToString("yyyy-MM-dd HH:mm:ss") + " " + notification.AlertBody);
            return notification.id;
        }

        public void CancelLocalNotification(string notificationID)
        {
            if (ScheduledNotifications.RemoveAll(n => n.id == notificationID) > 0)
                Debug.Log("[LocalNotification] cancelled " + notificationID);
        }

        // Host/test hook: the app is launched from a local notification.
        public static void SimulateLaunchWithLocalNotification(CrossPlatformNotification notification)
        {
            if (DidLaunchWithLocalNotificationEvent != null)
                DidLaunchWithLocalNotificationEvent(notification);
        }
    }

    public class CrossPlatformNotification
    {
        public class AndroidSpecificProperties
        {
            public string ContentTitle { get; set; }
            public string Tag { get; set; }
        }

        internal string id;

        public string AlertBody { get; set; }
        public DateTime FireDate { get; set; }
        public IDictionary UserInfo { get; set; }
        public AndroidSpecificProperties AndroidProperties { get; set; }
    }
}
