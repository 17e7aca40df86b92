/*
 * Slides this panel down by its own height while the bonus roulette is available, and back to its
 * starting height otherwise, using a half-second DOTween move. Start records the resting y. Each
 * frame, a tween starts only when the target differs from the current y; e.g. a resting y of 0 and
 * a height of 120 give a target of -120.
 */
using Blackjack.Player;
using DG.Tweening;
using Blackjack.Configuration;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class StoreBonusReminder: MonoBehaviour
{
    [SerializeField] private Button focusRouletteBonusButton;

    private RectTransform rectTransform;
    private float initialContentPositionY;

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    void Start()
    {
        initialContentPositionY = rectTransform.localPosition.y;
    }

    void Update()
    {
        SetEnable(Wallet.Instance.Rewards.RouletteRewards.IsRouletteAvailable());
    }

    void SetEnable(bool enabled)
    {
        float targetY = initialContentPositionY;
        if(enabled)
            targetY -= (rectTransform.sizeDelta.y);
        if (targetY != rectTransform.localPosition.y)
        {
            focusRouletteBonusButton.interactable = enabled;
            rectTransform.DOLocalMoveY(targetY, 0.5f, false).SetEase(Ease.OutExpo);
        }
    }
}
