/*
 * Collects deep links from two sources, a Branch session started in Start and notification opens
 * reported by NotificationsManager, and reduces each one to a target screen name. A link counts
 * only if its data has a screen entry. It is then sent to tracking as an install or open event and
 * passed to OnDeepLinkReceived. The notification handler is attached in Awake and detached in
 * OnDestroy.
 */
using Blackjack.Configuration;
using System;
using System.Collections.Generic;
using UnityEngine;

public class DeepLinkingResolver : MonoBehaviour
{
    /// <summary>
    /// Receives the screen value; when it is null, links are only tracked.
    /// </summary>
    public Action<string> OnDeepLinkReceived;

    private string DEEP_LINK_SCREEN_KEY = "screen";

    public void Awake()
    {
        NotificationsManager.OnNotificationOpen += HandleNotificationOpen;
    }

    public void OnDestroy()
    {
        NotificationsManager.OnNotificationOpen -= HandleNotificationOpen;
    }

    public void Start()
    {
        Branch.initSession((buo, linkProps, error) =>
        {
            HandleBranchDeepLinking(buo, linkProps, error);
        });
    }

    private void HandleBranchDeepLinking(BranchUniversalObject buo, BranchLinkProperties linkProps, string error)
    {
        if (error != null)
        {
            Debug.Log("Error : " + error);
        }
        else
        {
            // Only links with control parameters are read, and their custom metadata must also
            // hold screen.
            if (linkProps.controlParams.Count > 0)
            {
                Dictionary<string, string> metadata = buo.metadata.GetCustomMetadata();

                if (HasDeepLinkingData(metadata))
                {
                    string source = "branch";

                    string id, title, firstSession;
                    // A missing ~id or ~campaign leaves null; screen is read with the indexer
                    // because HasDeepLinkingData has already confirmed it is there.
                    metadata.TryGetValue("~id", out id);
                    metadata.TryGetValue("~campaign", out title);
                    string screen = metadata[DEEP_LINK_SCREEN_KEY];
                    // +is_first_session must parse as True or False; when it is present and true,
                    // the link is tracked as an install.
                    bool isFirstSession = metadata.TryGetValue("+is_first_session", out firstSession) && bool.Parse(firstSession);
                    HandleDeepLinking(source, id, title, screen, isFirstSession);
                }
            }
        }
    }

    private void HandleNotificationOpen(NotificationsManager.NotificationType type, string id, string title, string body, Dictionary<string, string> data)
    {
        if (HasDeepLinkingData(data))
        {
            // The notification type name becomes the source, and these opens are always tracked as
            // opens, never as installs.
            HandleDeepLinking(type.ToString(), id, title, data[DEEP_LINK_SCREEN_KEY]);
        }
    }

    private void HandleDeepLinking(string source, string id, string title, string screen, bool isInstall = false)
    {
        if (isInstall)
            TrackingManager.SendDeepLinkingEvent("deep_linking_install", source, id, title, screen);
        else
            TrackingManager.SendDeepLinkingEvent("deep_linking_open", source, id, title, screen);

        if (OnDeepLinkReceived != null)
            OnDeepLinkReceived(screen);
    }

    private bool HasDeepLinkingData(Dictionary<string, string> data)
    {
        return data.ContainsKey(DEEP_LINK_SCREEN_KEY);
    }
}
