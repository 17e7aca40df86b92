/*
 * Polls the reward wheel every frame and scales the store button's badge up when a spin is
 * available and back down when it is not. The isActive flag makes a tween start only when
 * availability changes, not on every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using DG.Tweening;

using Blackjack.Rewards;
using Blackjack.Player;

using TMPro;

public class StoreButton : MonoBehaviour
{
    // Roulette
    [SerializeField]
    private GameObject notificationBadge;
    private RouletteRewardManager roulette;

    private bool isActive = false;

    private const float NOTIFICATION_FADE_TIME = 0.3f;


	private void Start()
	{
        // The roulette reference is resolved in Start, so Update relies on the wallet's rewards
        // already existing by then.
        roulette = Wallet.Instance.Rewards.RouletteRewards;
	}
    void Update()
    {
        if (roulette.IsRouletteAvailable())
        {
            if (!isActive)
            {
                isActive = true;
                // The badge scales up from its current size over 0.3 seconds; the scale-down below
                // uses the same duration.
                notificationBadge.transform.DOScale(1f, NOTIFICATION_FADE_TIME);
            }
        }
        else
        {
            if (isActive)
            {
                isActive = false;
                notificationBadge.transform.DOScale(0f, NOTIFICATION_FADE_TIME);
            }
        }
    }
}
