/*
 * Each frame, a fresh DailyQuestHandler decides whether the lobby's quest button needs its badge,
 * for new quests or an uncollected reward. The badge's active state is switched, with a 0.3-second
 * scale tween, only when that answer changes.
 */
using Blackjack.Player;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DailyQuestButton : MonoBehaviour
{
    [SerializeField]
    private Image notificationBadge;

    private void Update()
    {
        var dailyQuestHandler = new DailyQuestHandler();
        bool showBadge = dailyQuestHandler.HasNewDailyQuests() || dailyQuestHandler.HasRewardToCollect();

        if (showBadge)
        {
            // The activeSelf check makes the pop-in run once per change instead of restarting on
            // every frame.
            if (!notificationBadge.gameObject.activeSelf)
            {
                notificationBadge.gameObject.SetActive(showBadge);
                notificationBadge.transform.localScale = Vector3.zero;
                notificationBadge.transform.DOScale(1, 0.3f);
            }
        }
        else
        {
            if (notificationBadge.gameObject.activeSelf)
            {
                notificationBadge.gameObject.SetActive(showBadge);
                notificationBadge.transform.localScale = Vector3.one;
                notificationBadge.transform.DOScale(0, 0.3f);
            }
        }
    }
}
