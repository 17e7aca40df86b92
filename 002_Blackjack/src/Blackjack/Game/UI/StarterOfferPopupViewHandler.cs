/*
 * A separate offer popup type that has exactly the behaviour of OfferPopupViewHandler.
 */
namespace Blackjack.Game.UI
{
    public class StarterOfferPopupViewHandler : OfferPopupViewHandler
    {
    }
}
