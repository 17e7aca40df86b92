/*
 * Queues card-deal animations so cards reach the player, split, dealer and shuffle containers one
 * after another instead of all at once. Each deal request adds a new DealCardAnimation component
 * to this GameObject, and only the head of the queue plays. When that animation reports done, it
 * is destroyed and removed, and the next one in the queue starts. The list and the
 * hasAnimationPlaying flag are the shared state that keeps at most one animation playing.
 */
using Blackjack.Audio;
using Blackjack.Game;
using Blackjack.Game.Data;
using Manifesto.Audio;
using System;
using System.Collections.Generic;
using UnityEngine;

public class DealerAnimation : MonoBehaviour
{
    [SerializeField] CardShoeView cardShoe = null;

    [SerializeField] CardContainer playerHandContainer = null;
    [SerializeField] CardContainer dealerHandContainer = null;
    [SerializeField] CardContainer splitHandContainer = null;
    [SerializeField] CardContainer shuffleCardContainer = null;

    private List<DealCardAnimation> dealCardAnimations;

    private bool hasAnimationPlaying;

    const int DEALER_SECOND_CARD_INDEX = 3;

    private void Awake()
    {
        dealCardAnimations = new List<DealCardAnimation>();
    }

    public void DealPlayerCard(Card card, Action onDone = null)
    {
        DealCard(card, true, playerHandContainer, onDone);
    }

    public void DealSplitCard(Card card, Action onDone)
    {
        DealCard(card, true, splitHandContainer, onDone);
    }

    public void DealDealerCard(Card card, Boolean visible, Action onDone = null)
    {
        DealCard(card, visible, dealerHandContainer, onDone);
    }

    public void DealShuffleCard(Card card, Action onDone = null)
    {
        DealCard(card, false, shuffleCardContainer, onDone);
    }

    private void DealCard(Card card, Boolean visible,  CardContainer cardContainer, Action onDone)
    {
        DealCardAnimation animation = gameObject.AddComponent<DealCardAnimation>();
        animation.SetData(card, visible, cardContainer, cardShoe);
        // The caller's callback is subscribed before the queue handler, so it runs first when the
        // delegate fires, before the next queued card starts.
        animation.OnDone += onDone;
        animation.OnDone += OnDealCardAnimationDone;

        dealCardAnimations.Add(animation);

        // Starts this animation at once only when nothing is playing; otherwise it waits until the
        // animations ahead of it finish.
        PlayNextDealCardAnimation();
    }

    private void OnDealCardAnimationDone()
    {
        // Index 0 is always the animation that just finished, because only the head of the list is
        // ever played.
        Destroy(dealCardAnimations[0]);
        dealCardAnimations.Remove(dealCardAnimations[0]);
        hasAnimationPlaying = false;

        PlayNextDealCardAnimation();
    }

    private void PlayNextDealCardAnimation()
    {
        if (hasAnimationPlaying == false && dealCardAnimations.Count > 0)
        {
            dealCardAnimations[0].PlayAnimation();
            hasAnimationPlaying = true;
        }
    }
}
