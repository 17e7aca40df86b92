/*
 * A separate popup type that has exactly the behaviour of ConfirmationPopup.
 */
namespace Blackjack.Game.UI
{
    public class InsurancePopup : ConfirmationPopup
    {
    }
}
