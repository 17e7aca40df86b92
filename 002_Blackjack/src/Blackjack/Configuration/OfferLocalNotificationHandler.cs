/*
 * Turns the store's active offer into a series of reminder notifications. ScheduleNotifications
 * first cancels every starter and special offer tag built from the configured hour lists. Then,
 * depending on the offer's type, it schedules one notification for each configured hour count
 * before the offer's finish date. The hours come from AppConfig, which remote configuration can
 * overwrite. Each hour value yields its own id and tag, so cancelling can build the same tags
 * again.
 */
using Blackjack.Store;
using System;
using UnityEngine;

namespace Blackjack.Configuration
{
    public static class OfferLocalNotificationHandler
    {
        /// <summary>
        /// Base ids; the configured hour count is added to them, so 24 hours gives 5524 for a
        /// starter offer and 5624 for a special offer.
        /// </summary>
        private const int STARTER_OFFER_NOTIFICATION_ID = 5500;
        private const int SPECIAL_OFFER_NOTIFICATION_ID = 5600;
        /// <summary>
        /// Tag formats filled with the hour count, for example starter_offer_24_hours; the cancel
        /// methods build the same strings.
        /// </summary>
        private const string STARTER_OFFER_NOTIFICATION_TAG = "starter_offer_{0}_hours";
        private const string SPECIAL_OFFER_NOTIFICATION_TAG = "special_offer_{0}_hours";

        public static void ScheduleNotifications()
        {
            DateTime finishDate;
            var activeOffer = StoreOfferManager.Instance.GetActiveOffer(out finishDate);

            // Cancelling runs even when no offer is active, so old reminders are cleared; neither
            // branch below runs for a null offer or any other offer type.
            CancelNotifications();

            if (activeOffer is StoreOfferStarter)
            {
                ScheduleStarterOfferNotifications(activeOffer, finishDate);
            }
            else if (activeOffer is StoreOfferSpecial)
            {
                ScheduleSpecialOfferNotification(activeOffer, finishDate);
            }
        }

        public static void CancelNotifications()
        {
            CancelStarterOfferNotifications();
            CancelSpecialOfferNotifications();
        }

        private static void ScheduleStarterOfferNotifications(StoreOffer offer, DateTime finishDate)
        {
            var storeItem = offer.StoreItem;
            var starterOfferConfigHours = GameConfig.Instance.AppConfig.StarterOfferNotification;
            for (int i = 0; i < starterOfferConfigHours.Length; i++)
            {
                // The delay is the time left minus the hour offset: a finish 30 hours away with
                // offset 24 gives 6 hours, which is 21600 seconds. An offset larger than the time
                // left gives a negative delay, passed on unchanged.
                TimeSpan notificationTime = new TimeSpan(finishDate.Ticks - DateTime.Now.Ticks) - new TimeSpan(starterOfferConfigHours[i], 0, 0);

                int id = STARTER_OFFER_NOTIFICATION_ID + starterOfferConfigHours[i];

                string tag = string.Format(STARTER_OFFER_NOTIFICATION_TAG, starterOfferConfigHours[i]);
                long secondsFromNow = (long) notificationTime.TotalSeconds;
                string title, message;
                string localizedChips = storeItem.Payload.GetLocalizedChips();
                // The discount is a fraction turned into a percentage, so 0.3 becomes 30.
                double discount = storeItem.Payload.Discount * 100;

                // The text depends on position: the last entry uses variant 3, the one before it
                // variant 2 (which has no chips or discount), and every earlier one variant 1.
                // With hours 48, 24 and 2, they get variants 1, 2 and 3.
                if (i == starterOfferConfigHours.Length - 1)
                {
                    title = "notifications.starter.offer.title3".Localize();
                    message = string.Format("notifications.starter.offer.message3".Localize(), localizedChips, discount);
                    // On iOS the message goes through iOSUtils.EscapeString before scheduling.
                    if (Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        message = iOSUtils.EscapeString(message);
                    }
                }
                else if (i == starterOfferConfigHours.Length - 2)
                {
                    title = "notifications.starter.offer.title2".Localize();
                    message = "notifications.starter.offer.message2".Localize();
                    if (Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        message = iOSUtils.EscapeString(message);
                    }
                }
                else
                {
                    title = "notifications.starter.offer.title1".Localize();
                    message = string.Format("notifications.starter.offer.message1".Localize(), localizedChips, discount);
                    if (Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        message = iOSUtils.EscapeString(message);
                    }
                }

                LocalNotification localNotification = new LocalNotification(id, title, message, tag, secondsFromNow);
                LocalNotificationHandler.ScheduleNotification(localNotification);
            }
        }

        private static void ScheduleSpecialOfferNotification(StoreOffer offer, DateTime finishDate)
        {
            var storeItem = offer.StoreItem;
            var specialOfferConfigHours = GameConfig.Instance.AppConfig.SpecialOfferNotification;
            for (int i = 0; i < specialOfferConfigHours.Length; i++)
            {
                TimeSpan notificationTime = new TimeSpan(finishDate.Ticks - DateTime.Now.Ticks) - new TimeSpan(specialOfferConfigHours[i], 0, 0);

                int id = SPECIAL_OFFER_NOTIFICATION_ID + specialOfferConfigHours[i];
                string tag = string.Format(SPECIAL_OFFER_NOTIFICATION_TAG, specialOfferConfigHours[i]);
                long secondsFromNow = (long) notificationTime.TotalSeconds;
                string localizedChips = storeItem.Payload.GetLocalizedChips();
                double discount = storeItem.Payload.Discount * 100;

                // Every special offer reminder uses the same title and message, with only the
                // delay, id and tag changing per hour value.
                string title = "notifications.special.offer.title".Localize();
                string message = string.Format("notifications.special.offer.message".Localize(), localizedChips, discount);
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    message = iOSUtils.EscapeString(message);
                }

                LocalNotification localNotification = new LocalNotification(id, title, message, tag, secondsFromNow);
                LocalNotificationHandler.ScheduleNotification(localNotification);
            }
        }
        private static void CancelStarterOfferNotifications()
        {
            var starterOfferConfigHours = GameConfig.Instance.AppConfig.StarterOfferNotification;
            for (int i = 0; i < starterOfferConfigHours.Length; i++)
            {
                LocalNotificationHandler.CancelNotification(string.Format(STARTER_OFFER_NOTIFICATION_TAG, starterOfferConfigHours[i]));
            }
        }

        private static void CancelSpecialOfferNotifications()
        {
            var specialOfferConfigHours = GameConfig.Instance.AppConfig.SpecialOfferNotification;
            for (int i = 0; i < specialOfferConfigHours.Length; i++)
            {
                LocalNotificationHandler.CancelNotification(string.Format(SPECIAL_OFFER_NOTIFICATION_TAG, specialOfferConfigHours[i]));
            }
        }
    }
}
