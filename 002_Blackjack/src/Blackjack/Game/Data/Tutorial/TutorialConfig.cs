/*
 * Database asset holding tutorial data: a scripted list of card types, overlay sprites and the
 * steps. Each is exposed through a property whose setter replaces the whole list.
 */
using System.Collections.Generic;
using Manifesto.Data;
using UnityEngine;

namespace Blackjack.Game.Data.Tutorial
{
    public class TutorialConfig : GameDatabase
    {
        /// <summary>
        /// A static field, so Unity does not serialize it, and every instance shares one value.
        /// </summary>
        public static string Path = "Config/tutorial";

        /// <summary>
        /// Holds card types only, with no suits.
        /// </summary>
        [SerializeField]
        private List<CardType> tutorialDeck;

        [SerializeField]
        private List<Sprite> overlaySprites;

        [SerializeField]
        private List<TutorialStep> steps;

        public List<CardType> TutorialDeck {
            get {
                return tutorialDeck;
            }

            set {
                tutorialDeck = value;
            }
        }

        public List<TutorialStep> Steps {
            get {
                return steps;
            }

            set {
                steps = value;
            }
        }

        public List<Sprite> OverlaySprites {
            get {
                return overlaySprites;
            }

            set {
                overlaySprites = value;
            }
        }
    }
}
