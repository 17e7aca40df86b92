/*
 * Deals one card from the shoe into a container. SetData must be called before PlayAnimation. The
 * coroutine takes the shoe's first card graphic, assigns the card and turns it face up only when
 * visible is set. It then adds the graphic to the container, plays the dealing sound and calls
 * OnDone after 0.5 s of scaled game time.
 */
using Blackjack.Game;
using Blackjack.Game.Data;
using Manifesto.Audio;
using System;
using System.Collections;
using UnityEngine;

public class DealCardAnimation : MonoBehaviour
{
    private Card card;
    private bool visible;
    private CardContainer cardContainer;
    private CardShoeView cardShoe;

    public Action OnDone;

    public void SetData(Card card, bool visible, CardContainer cardContainer, CardShoeView cardShoe)
    {
        this.card = card;
        this.visible = visible;
        this.cardContainer = cardContainer;
        this.cardShoe = cardShoe;
    }

    public void PlayAnimation()
    {
        StartCoroutine(DealCard());
    }

    private IEnumerator DealCard()
    {
        CardGraphic cardGraphic = cardShoe.PickFirstCard();
        cardGraphic.Card = card;

        if (visible)
        {
            cardGraphic.Show();
        }

        cardContainer.Add(cardGraphic);

        AudioManager.Instance.Play(AudioManager.Instance.Data.DealingCard);
        yield return new WaitForSeconds(0.5f);

        if (OnDone != null)
        {
            OnDone();
        }
    }
}
