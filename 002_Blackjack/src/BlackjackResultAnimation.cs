/*
 * Plays the blackjack win overlay using UI copies of the table cards. PlayOpenAnimation hides the
 * real cards, places each copy at its card's screen point and starts a coroutine. The coroutine
 * enlarges the copies, fades in and spins a backdrop, then settles the cards into a smaller row
 * and shows the message and button. The open callback fires when the button's scale tween
 * completes. PlayCloseAnimation shrinks everything to zero and fires its own callback 0.2 s later.
 * Each callback is held in a field until its coroutine ends.
 */
using Blackjack.Game;
using Blackjack.Game.Data;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BlackjackResultAnimation : MonoBehaviour
{
    [SerializeField] private Transform blackjackText;
    [SerializeField] private Button button;
    [SerializeField] private Transform brightImage;
    [SerializeField] private Image fadeImage;

    [SerializeField]
    private Transform messageText;
    [SerializeField] private CardGraphicUI[] cardGraphics;

    [SerializeField] private RectTransform[] bigBlackjackCardPositions;
    [SerializeField] private RectTransform[] smallBlackjackCardPositions;

    private Vector3[] cardsWorldPosition;
    private Action OnOpenAnimationDone, OnCloseAnimationDone;

    // OPEN
    public void PlayOpenAnimation(List<Blackjack.Game.CardGraphic> cards, Action onOpenAnimationDone = null)
    {
        OnOpenAnimationDone = onOpenAnimationDone;

        // cards must hold at least as many entries as cardGraphics, matched by index. Scale is
        // reset to one because the close animation leaves the copies at zero.
        for (int i = 0; i < cardGraphics.Length; ++i)
        {
            cardGraphics[i].gameObject.SetActive(true);
            cardGraphics[i].transform.localScale = Vector3.one;
            cards[i].gameObject.SetActive(false);

            cardGraphics[i].Card = cards[i].Card;
            // The screen point is assigned as the RectTransform's world position, which lines up
            // with the card when the canvas is a screen-space overlay.
            Vector3 position = GetScreenPosition(cards[i].transform.position);
            (cardGraphics[i].transform as RectTransform).position = position;
        }

        StartCoroutine(OpenAnimationCoroutine());
    }

    private Vector3 GetScreenPosition(Vector3 worldPosition)
    {
        return Camera.main.WorldToScreenPoint(worldPosition); // In case of canvas overlay camera, it will use the main camera
    }

    // CLOSE
    public void PlayCloseAnimation(Action onCloseAnimationDone = null)
    {
        OnCloseAnimationDone = onCloseAnimationDone;

        StartCoroutine(CloseAnimationCoroutine());
    }

    private IEnumerator OpenAnimationCoroutine()
    {
        for (int i = 0; i < cardGraphics.Length; ++i)
        {
            (cardGraphics[i].transform as RectTransform).DOAnchorPos(bigBlackjackCardPositions[i].anchoredPosition, 0.5f);
        }

        fadeImage.DOFade(0.8f, 0.5f);
        // Adds a full turn every 3 s and loops without end, until DOKill stops it after the second
        // wait.
        brightImage.DORotate(Vector3.forward * 360, 3f, RotateMode.LocalAxisAdd).SetLoops(-1);
        brightImage.DOScale(Vector3.one, 0.5f);
        blackjackText.DOScale(Vector3.one, 0.5f);

        // Holds the enlarged cards for 2.5 s while the half-second intro tweens finish. After
        // that, the cards move to the small positions with a 0.3 s stagger per index, so with
        // three cards the last one starts 0.6 s after the first.
        yield return new WaitForSeconds(2.5f);

        // Pop In Effect
        blackjackText.DOScale(Vector3.one * 0.7f, 0.25f);
        // Set Cards Back To Small Blackjack Cards
        for (int i = 0; i < cardGraphics.Length; ++i)
        {
            (cardGraphics[i].transform as RectTransform).DOAnchorPos(smallBlackjackCardPositions[i].anchoredPosition, 0.25f).SetDelay(i * 0.3f);
            (cardGraphics[i].transform as RectTransform).DOScale(Vector3.one * 0.7f, 0.25f).SetDelay(i * 0.3f);
        }

        brightImage.DOScale(Vector3.zero, 0.25f);

        // When this short wait ends, every tween on the backdrop is killed, including the endless
        // spin, before the message and button pop in.
        yield return new WaitForSeconds(0.5f);

        // Pop In Effect
        brightImage.DOKill();
        messageText.DOScale(Vector3.one, 0.25f);

        // The 0.1 s delay makes the button appear just after the message. The completion of this
        // tween is what signals that the open animation is done.
        Tweener tweener = button.transform.DOScale(Vector3.one, 0.25f).SetDelay(0.1f);
        tweener.OnComplete(() =>
        {
            if (OnOpenAnimationDone != null)
            {
                OnOpenAnimationDone();
            }
        });
    }

    private IEnumerator CloseAnimationCoroutine()
    {
        fadeImage.DOFade(0f, 0.1f);
        blackjackText.DOScale(Vector3.zero, 0.1f);
        messageText.DOScale(Vector3.zero, 0.1f);
        button.transform.DOScale(Vector3.zero, 0.1f);

        // Cards shrink with a 0.05 s stagger. Card i finishes at 0.05·i + 0.1 s, so the 0.2 s wait
        // below covers up to three cards.
        for (int i = 0; i < cardGraphics.Length; ++i)
        {
            (cardGraphics[i].transform as RectTransform).DOScale(Vector3.zero, 0.1f).SetDelay(i * 0.05f);
        }

        yield return new WaitForSeconds(0.2f);

        if (OnCloseAnimationDone != null)
        {
            OnCloseAnimationDone();
        }
    }
}
