/*
 * Holds the payout rules for insurance and blackjack as x-to-y pairs edited through Unity
 * serialization. It turns each pair into a multiplier by dividing x by y.
 */
using System;
using UnityEngine;

namespace Blackjack.Configuration
{
    [Serializable]
    public class RulesConfig
    {
        #pragma warning disable 0649

        [SerializeField]
        [Tooltip("Insurance payout representation, meaning a <x> to <y> payout.")]
        private Vector2 insurancePayout;

        [SerializeField]
        [Tooltip("Blackjack payout representation, meaning a <x> to <y> payout.")]
        private Vector2 blackjackPayout;

        #pragma warning restore 0649

        public Vector2 InsurancePayout
        {
            get { return insurancePayout; }
            set { insurancePayout = value; }
        }

        public float InsuranceMultiplier
        {
            get { return insurancePayout.x / insurancePayout.y; }
        }

        public Vector2 BlackjackPayout
        {
            get { return blackjackPayout; }
            set { blackjackPayout = value; }
        }

        public float BlackjackMultiplier
        {
            // A 3-to-2 payout of (3,2) gives 1.5, and an insurance pair of (2,1) gives 2.
            get { return blackjackPayout.x / blackjackPayout.y; }
        }
    }
}
