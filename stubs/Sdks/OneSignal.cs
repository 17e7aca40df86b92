// Stand-in for the OneSignal push SDK for Unity (2.x static API, global namespace): keeps and prints tags, no push service.
using System.Collections.Generic;
using UnityEngine;

public class OneSignal
{
    public enum OSInFocusDisplayOption
    {
        None
    }

    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public delegate void PromptForPushNotificationsUserResponse(bool accepted);

    public delegate void SubscriptionObservable(OSSubscriptionStateChanges stateChanges);

    public class UnityBuilder
    {
        internal string appID;

        public UnityBuilder Settings(Dictionary<string, bool> settings)
        {
            return this;
        }

        public UnityBuilder HandleNotificationOpened(NotificationOpened inNotificationOpenedDelegate)
        {
            notificationOpenedDelegate = inNotificationOpenedDelegate;
            return this;
        }

        // On the next frame the device registers (a push token, subscribed) and a notification the app was launched from is handed over.
        public void EndInit()
        {
            Debug.Log("[OneSignal] init " + appID);
            EngineLoop.Ticked += Registered;
        }

        private static void Registered()
        {
            EngineLoop.Ticked -= Registered;
            if (launchNotification != null && notificationOpenedDelegate != null)
            {
                OSNotificationOpenedResult result = launchNotification;
                launchNotification = null;
                notificationOpenedDelegate(result);
            }
            var changes = new OSSubscriptionStateChanges();
            changes.to = new OSSubscriptionState();
            changes.to.subscribed = true;
            changes.to.pushToken = "stand-in-push-token";
            Debug.Log("[OneSignal] subscribed, push token " + changes.to.pushToken);
            if (subscriptionObserver != null)
                subscriptionObserver(changes);
        }
    }

    // Tags sent so far (host/test inspection).
    public static Dictionary<string, string> Tags = new Dictionary<string, string>();

    private static NotificationOpened notificationOpenedDelegate;

    private static OSNotificationOpenedResult launchNotification;

    // An engine reset is a new app process: the game's handlers are gone.
    static OneSignal()
    {
        EngineLoop.Resetting += () =>
        {
            notificationOpenedDelegate = null;
            subscriptionObserver = null;
        };
    }

    public static event SubscriptionObservable subscriptionObserver;

    public static OSInFocusDisplayOption inFocusDisplayType { get; set; }

    public static UnityBuilder StartInit(string appID, string googleProjectNumber = null)
    {
        var builder = new UnityBuilder();
        builder.appID = appID;
        return builder;
    }

    public static void SetRequiresUserPrivacyConsent(bool required)
    {
    }

    public static void SendTag(string tagName, string tagValue)
    {
        Tags[tagName] = tagValue;
        Debug.Log("[OneSignal] tag " + tagName + "=" + tagValue);
    }

    // No push service here: the permission prompt is answered "declined".
    public static void PromptForPushNotificationsWithUserResponse(PromptForPushNotificationsUserResponse inDelegate)
    {
        Debug.Log("[OneSignal] push permission prompt: accepted=false");
        if (inDelegate != null)
            inDelegate(false);
    }

    // Host/test hook: the user opens a push notification carrying additionalData (e.g. {"screen": "Store"}); before init, the app is launched from it.
    public static void SimulateNotificationOpened(string notificationID, string title, string body, Dictionary<string, object> additionalData)
    {
        var payload = new OSNotificationPayload();
        payload.notificationID = notificationID;
        payload.title = title;
        payload.body = body;
        payload.additionalData = additionalData ?? new Dictionary<string, object>();
        var notification = new OSNotification();
        notification.payload = payload;
        var result = new OSNotificationOpenedResult();
        result.notification = notification;

        Debug.Log("[OneSignal] notification opened " + notificationID);
        if (notificationOpenedDelegate != null)
            notificationOpenedDelegate(result);
        else
            launchNotification = result;
    }
}

public class OSNotificationOpenedResult
{
    public OSNotification notification;
}

public class OSNotification
{
    public OSNotificationPayload payload;
}

public class OSNotificationPayload
{
    public string notificationID;
    public string title;
    public string body;
    public Dictionary<string, object> additionalData;
}

public class OSSubscriptionState
{
    public bool subscribed;
    public string pushToken;
}

public class OSSubscriptionStateChanges
{
    public OSSubscriptionState to;
}
