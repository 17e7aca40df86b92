/*
 * Purchase states, unknown, awaiting validation and completed, numbered 0 to 2.
 */
namespace Blackjack.Store
{
	public enum PurchaseState
	{
		Unknown,
		PendingValidation,
		Completed
	}
}
