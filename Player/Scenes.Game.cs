// The Player's build of the blackjack table scene (Game), with the tutorial.
using Blackjack.Game;
using Blackjack.Game.Table;
using Blackjack.Game.Tutorial;
using Blackjack.Game.UI;
using Blackjack.Game.UI.Skin;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// Static so that it outlives a single build: the first BuildGame makes the classic skin
        /// asset and every later build reuses that same instance through the ?? test below.
        /// </summary>
        private static BlackjackUISkin classicSkin;
        /// <summary>
        /// Kept across builds in the same way as classicSkin; it stays null until the first
        /// BuildGame assigns it.
        /// </summary>
        private static BlackjackUISkin alternateSkin;

        /// <summary>
        /// Every field and template below is set before the single WireAll call at the end; the
        /// kit's popups come first because their prefab list is read near the end for the split
        /// arrow.
        /// </summary>
        private static void BuildGame()
        {
            var kit = new SceneKit();
            // Kept so that the popupPrefabs list can be read back later, where the split
            // confirmation popup gets its tutorial arrow.
            var popupControl = Popups(kit);
            var controller = kit.Root<GameController>();
            var dealer = kit.Root<Dealer>();
            var tutorial = kit.Root<TutorialController>();
            var animation = kit.Root<DealerAnimation>();
            var shoe = kit.Root<CardShoeView>();
            kit.Root<DeckShuffleAnimation>();
            var background = kit.Root<GameBackground>();
            // Each background label is a TextMeshProUGUI child with the same name as its field; it
            // gets a WarpText component from the TextMesh Pro examples and is then stored back in
            // that field.
            foreach (string text in new[] { "insuranceRuleText", "blackjackPayoutLabel" })
            {
                var label = SceneKit.Child<TextMeshProUGUI>(background, text);
                label.gameObject.AddComponent<TMPro.Examples.WarpText>();
                SceneKit.Set(background, text, label);
            }

            // One object per card container, each with its hand's name.
            foreach (string hand in new[] { "dealer", "player", "split", "shuffle" })
            {
                // For "player" this makes the object "playerCards" and stores it in the dealer's
                // playerCardContainer and the animation's playerHandContainer. For "shuffle" both
                // fields are named shuffleCardContainer, because the animation uses that name
                // instead of shuffleHandContainer.
                var container = kit.Root<CardContainer>(hand + "Cards");
                SceneKit.Set(dealer, hand + "CardContainer", container);
                SceneKit.Set(animation, hand == "shuffle" ? "shuffleCardContainer" : hand + "HandContainer", container);
                Label(container, "hand", hand);
            }
            var card = kit.Template<CardGraphic>("Card");
            SceneKit.Set(card, "typeTexts", new[] { Label(card, "card", "") });
            // Registers the art array lengths under the "CardGraphic." prefix so the card
            // template's arrays have their sizes before WireAll; BlackjackResultTemplate does the
            // same for "CardGraphicUI".
            CardArt("CardGraphic");
            SceneKit.Set(shoe, "cardGraphicPrefab", card);
            SceneKit.Set(shoe, "numberOfShowingCards", 10);

            // Scores.
            var scores = kit.Root<ScorePanel>();
            // For "split" the ScoreGraphic child is "splitScore", its text child under it is also
            // "splitScore", and the panel field is splitScoreGraphic.
            foreach (string hand in new[] { "dealer", "player", "split" })
            {
                var graphic = SceneKit.Child<ScoreGraphic>(scores, hand + "Score");
                SceneKit.Set(graphic, "scoreText", SceneKit.Child<TextMeshProUGUI>(graphic, hand + "Score"));
                SceneKit.Set(scores, hand + "ScoreGraphic", graphic);
            }

            // Result labels, in EndingReason order.
            var messages = kit.Root<MessagePanel>();
            // Each of the six slots is its own Result template, so no two slots share a label
            // object.
            var results = new GameObject[6];
            for (int i = 0; i < results.Length; i++)
            {
                var label = kit.Template<ResultLabel>("Result");
                SceneKit.Set(label, "mainText", SceneKit.Child<TextMeshProUGUI>(label, "result"));
                SceneKit.Set(label, "shadowText", SceneKit.Child<TextMeshProUGUI>(label, "shadow"));
                SceneKit.Set(label, "bgText", SceneKit.Child<Text>(label, "background"));
                ((Component)SceneKit.Get(label, "shadowText")).gameObject.SetActive(false);
                ((Component)SceneKit.Get(label, "bgText")).gameObject.SetActive(false);
                // The array holds the labels' GameObjects rather than the ResultLabel components.
                results[i] = label.gameObject;
            }
            SceneKit.Set(messages, "resultPrefabs", results);

            // Bet panel: chips, deal and clear, labels each under its own object.
            var bet = kit.Root<BetPanel>();
            // "{0}" shows the value unchanged; the constraint format takes two values and joins
            // them with a space, so 10 and 500 give "10 500".
            SceneKit.Set(bet, "balanceTextFormat", "{0}");
            SceneKit.Set(bet, "betTextFormat", "{0}");
            SceneKit.Set(bet, "insuranceTextFormat", "{0}");
            SceneKit.Set(bet, "betConstraintFormat", "{0} {1}");
            foreach (string text in new[] { "betText", "splitBetText", "insuranceText" })
            {
                // For "splitBetText" the label goes under the child "splitBetTextLabel" with the
                // name "splitBet", because "Text" is removed from the field name, and is stored in
                // splitBetText.
                SceneKit.Set(bet, text, Label(SceneKit.Child<RectTransform>(bet, text + "Label"), text.Replace("Text", ""), ""));
            }
            SceneKit.Set(bet, "betConstraintText", Label(bet, "betConstraint", ""));
            ((Component)SceneKit.Get(bet, "betConstraintText")).gameObject.AddComponent<Animator>();
            // The chips are the children Chip0 to Chip4. Chip i gets (ChipColor)i, so the enum's
            // first five values must follow the chip order; chip 2, for example, gets the third
            // ChipColor value.
            var chips = new BetChipButton[5];
            for (int i = 0; i < chips.Length; i++)
            {
                chips[i] = SceneKit.Child<BetChipButton>(bet, "Chip" + i);
                SceneKit.Set(chips[i], "color", (ChipColor)i);
                SceneKit.Set(chips[i], "chipValueText", Label(chips[i], "chip" + i, ""));
            }
            SceneKit.Set(bet, "betChips", chips);
            // The chip template gets a Button component of its own and is handed to the panel as a
            // GameObject, not as the ChipGraphic.
            var chip = kit.Template<ChipGraphic>("BetChip");
            chip.gameObject.AddComponent<Button>();
            SceneKit.Set(chip, "chipValueText", Label(chip, "betChip", ""));
            SceneKit.Set(bet, "chipPrefab", chip.gameObject);
            // Given no direct action; presses go through the AdvancedDisableableButton added here,
            // whose enabled event plays the bet and whose disabled event reports an invalid bet.
            var deal = Button(bet, "Deal", null).gameObject.AddComponent<AdvancedDisableableButton>();
            ((UnityEvent)SceneKit.Get(deal, "eventWhenEnabled")).AddListener(bet.Play);
            ((UnityEvent)SceneKit.Get(deal, "eventWhenDisabled")).AddListener(bet.TryInvalidBet);
            // The panel holds the AdvancedDisableableButton component; the tutorial later takes
            // the Button on the same object.
            SceneKit.Set(bet, "dealButton", deal);
            SceneKit.Set(bet, "clearButton", Button(bet, "Clear", bet.Clear).gameObject);
            SceneKit.Set(bet, "purchaseButton", Button(bet, "Purchase", controller.PurchaseChips).gameObject);
            // The ChipContainer under the panel is given a reference back to the panel.
            SceneKit.Set(SceneKit.Child<ChipContainer>(bet), "betPanel", bet);

            // Actions.
            var actions = kit.Root<RectTransform>("Actions");
            // The dealer and the tutorial get the same Actions object.
            SceneKit.Set(dealer, "actionPanel", actions.gameObject);
            SceneKit.Set(tutorial, "actionPanel", actions.gameObject);
            // Action stores the button's GameObject in the dealer field and the Button in the
            // tutorial field. The returned buttons for hit, stand and double are kept for the
            // arrows; surrender gets no arrow, so its result is dropped.
            var hit = Action(dealer, tutorial, Button(actions, "Hit", dealer.Hit), "hitButton", "hitButton");
            var stand = Action(dealer, tutorial, Button(actions, "Stand", dealer.StandAction), "standButton", "standButton");
            // The two owners name this field differently: doubleDownButton on the dealer and
            // doubleButton on the tutorial.
            var twice = Action(dealer, tutorial, Button(actions, "Double", dealer.DoubleDown), "doubleDownButton", "doubleButton");
            Action(dealer, tutorial, Button(actions, "Surrender", dealer.Surrender), "surrenderButton", "surrenderButton");
            SceneKit.Set(tutorial, "dealButton", deal.GetComponent<Button>());
            // Reads back the clear button stored in the bet panel earlier, so that assignment must
            // come first.
            SceneKit.Set(tutorial, "clearBetButton", ((GameObject)SceneKit.Get(bet, "clearButton")).GetComponent<Button>());
            var top = kit.Root<RectTransform>("TopPanel");
            SceneKit.Set(tutorial, "inGameTopPanel", top.gameObject);
            // Store calls the same controller.PurchaseChips as the bet panel's Purchase button.
            SceneKit.Set(tutorial, "storeButton", Button(top, "Store", controller.PurchaseChips));
            var menu = Button(top, "Menu", controller.OnMenuButton);
            SceneKit.Set(tutorial, "menuButton", menu);
            SceneKit.Child<RouletteBadge>(top);

            // Table skins: the two skin assets, made once as the project holds them, and the menu button dressed by the current one.
            var skins = kit.Root<SkinController>();
            // The corner is the MenuButton's AnchorMax, and AnchorMin is 0.1 less on each axis:
            // classic spans (-0.1, 0.9) to (0, 1), and alternate below spans (0.9, 0.9) to (1, 1).
            classicSkin = classicSkin ?? Skin("classic", new Vector2(0, 1));
            alternateSkin = alternateSkin ?? Skin("alternate", new Vector2(1, 1));
            SceneKit.Set(skins, "uiSkin", classicSkin);
            SceneKit.Set(skins, "alternateSkin", alternateSkin);
            // Both components are typed MenuButton, so they read the one element that Skin fills
            // in.
            SceneKit.Set(menu.gameObject.AddComponent<LoadSkinSprite>(), "type", BlackjackUISkin.ElementType.MenuButton);
            SceneKit.Set(menu.gameObject.AddComponent<LoadSkinPosition>(), "type", BlackjackUISkin.ElementType.MenuButton);
            Host.ShownImages.Add("Menu");
            // Tutorial arrows: one on each button a step points at, one in the split popup.
            var highlights = new System.Collections.Generic.List<TutorialHighlight>();
            // The highlight type is the object's name with "Button" appended, so Hit gives
            // HitButton. Enum.Parse throws if the result is not a HighlightType member.
            foreach (Component button in new Component[] { deal, hit, stand, twice })
            {
                highlights.Add(Highlight(button, button.name == "Deal" ? "DealButton" : button.name + "Button"));
            }
            SceneKit.Set(tutorial, "highlights", highlights);
            // List.Find returns the first TitledConfirmationPopup. Its arrow is not added to the
            // tutorial's highlights list.
            var popups = (System.Collections.Generic.List<Manifesto.UI.Popup.GenericPopup>)SceneKit.Get(popupControl, "popupPrefabs");
            Highlight(popups.Find(p => p is TitledConfirmationPopup), "SplitConfirmation");
            // BlackjackResultTemplate also records its array lengths with this kit, so it has to
            // be called before WireAll.
            SceneKit.Set(dealer, "blackjackResultViewPrefab", BlackjackResultTemplate(kit));
            kit.WireAll();
        }

        // A skin asset whose menu button has its own sprite and corner.
        private static BlackjackUISkin Skin(string name, Vector2 corner)
        {
            var skin = ScriptableObject.CreateInstance<BlackjackUISkin>();
            skin.name = name;
            // Runs before the elements array is replaced, so the array set below overrides
            // whatever the defaults put in that field.
            UnityEngine.Internal.Serializer.FillDefaults(skin);
            // One item for each ElementType value, each a non-null UISkinItem. Indexing by
            // (int)ElementType needs the enum values to run from zero without gaps.
            var elements = new UISkinItem[System.Enum.GetValues(typeof(BlackjackUISkin.ElementType)).Length];
            for (int i = 0; i < elements.Length; i++)
            {
                elements[i] = new UISkinItem();
            }
            // Only MenuButton is dressed: for "classic" the sprite is "classic_MenuButton".
            // Resources.Load returns null if no such sprite exists.
            elements[(int)BlackjackUISkin.ElementType.MenuButton].Sprite = Resources.Load<Sprite>(name + "_MenuButton");
            elements[(int)BlackjackUISkin.ElementType.MenuButton].AnchorMin = corner - new Vector2(0.1f, 0.1f);
            elements[(int)BlackjackUISkin.ElementType.MenuButton].AnchorMax = corner;
            SceneKit.Set(skin, "elements", elements);
            return skin;
        }

        // The art arrays of a card graphic: a sprite per suit, big and small, the suit icon and the three figure drawings per color.
        internal static void CardArt(string graphic)
        {
            // The keys combine the graphic's type name and the field name, such as
            // "CardGraphic.sprSuits". The indexer overwrites an existing entry, so repeated calls
            // only set the same lengths again.
            SceneKit.ArrayLengths[graphic + ".sprSuits"] = 4;
            SceneKit.ArrayLengths[graphic + ".sprSuitsBig"] = 4;
            SceneKit.ArrayLengths[graphic + ".suitIcons"] = 1;
            SceneKit.ArrayLengths[graphic + ".blackDrawings"] = 3;
            SceneKit.ArrayLengths[graphic + ".redDrawings"] = 3;
        }

        private static TutorialHighlight Highlight(Component parent, string type)
        {
            // The arrow is a "Highlight" child of the given button or popup. Its Animator is added
            // here and stored in the highlight's own field.
            var highlight = SceneKit.Child<TutorialHighlight>(parent, "Highlight");
            SceneKit.Set(highlight, "type", System.Enum.Parse(typeof(Blackjack.Game.Data.Tutorial.TutorialStep.HighlightType), type));
            SceneKit.Set(highlight, "highlight", highlight.gameObject.AddComponent<Animator>());
            return highlight;
        }

        /// <summary>
        /// The dealer field gets the GameObject and the tutorial field gets the Button, and the
        /// button is returned so the caller can keep it.
        /// </summary>
        private static Button Action(Dealer dealer, TutorialController tutorial, Button button, string dealerField, string tutorialField)
        {
            SceneKit.Set(dealer, dealerField, button.gameObject);
            SceneKit.Set(tutorial, tutorialField, button);
            return button;
        }
    }
}
