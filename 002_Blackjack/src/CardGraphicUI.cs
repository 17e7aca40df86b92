/*
 * Draws a card face from its model: rank text coloured by suit, suit icons and a centre picture,
 * or a special background for a shuffle card.
 */
using UnityEngine;
using UnityEngine.UI;
using Blackjack.Configuration.Sound;
using Blackjack.Game.Data;

public class CardGraphicUI : MonoBehaviour
{
    [SerializeField] private Image background;
    [SerializeField] private Text typeText;
    [SerializeField] private Image[] suitIcons;
    [SerializeField] private Image centerDrawing;

    [HeaderAttribute("Sprites and Colors:")]
    [SerializeField] private Color blackFont;
    [SerializeField] private Color redFont;
    [SerializeField] private Sprite sprShuffleCard;
    [SerializeField] private Sprite[] sprSuits;
    [SerializeField] private Sprite[] sprSuitsBig;
    [SerializeField] private Sprite[] blackDrawings;
    [SerializeField] private Sprite[] redDrawings;

    private Card card;
    
    /// <summary>
    /// Assigning null stores null and leaves the visuals unchanged. Any other card also has
    /// IsVisible set to false on the model.
    /// </summary>
    public Card Card
    {
        get => card;
        set
        {
            card = value;
            if (card == null)
                return;

            card.IsVisible = false;
            
            if (card.Type != CardType.Shuffle)
            {
                typeText.text = card.Text;
                typeText.color = (card.Suit == Suit.Spades || card.Suit == Suit.Clubs) ? blackFont : redFont;

                for (int i = 0; i < suitIcons.Length; i++)
                {
                    suitIcons[i].sprite = sprSuits[(int)card.Suit];
                }

                // Types at or after Jack choose a picture by their offset from Jack, so Jack gives
                // index 0 and the next type gives 1. Lower types show the large suit sprite. Suit
                // and type values are used as array indexes, so the sprite arrays must follow the
                // enum order.
                if (card.Type >= CardType.Jack)
                {
                    var drawing = (card.Suit == Suit.Spades || card.Suit == Suit.Clubs) ? blackDrawings : redDrawings;

                    centerDrawing.sprite = drawing[(int)card.Type - (int)CardType.Jack];
                }
                else
                {
                    centerDrawing.sprite = sprSuitsBig[(int)card.Suit];
                }

                // Resizes the image to the pixel size of the chosen sprite.
                centerDrawing.SetNativeSize();
            }
            else
            {
                background.sprite = sprShuffleCard;
            }
        }
    }

    
}
