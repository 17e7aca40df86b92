/*
 * Shows the wallet balance through a serialized format string. It polls each frame and rewrites
 * the text only when the balance differs from the cached value and this object's scene is active.
 */
using Blackjack.Configuration;
using Blackjack.Player;
using UnityEngine;
using UnityEngine.UI;

namespace Blackjack.Menu.UI
{
	[RequireComponent(typeof(Text))]
	public class BalanceLabel : MonoBehaviour 
	{
		[SerializeField] private string balanceTextFormat;

		Text label;
		/// <summary>
		/// Starts at 0, so the first Update after Start rewrites the label whenever the balance is
		/// nonzero.
		/// </summary>
		int balance;

		void Start () 
		{
			label = GetComponent<Text> ();
			UpdateLabel ();
		}

		void Update () 
		{
			if (balance != Wallet.Instance.Balance && NavigationManager.IsOnActiveScene (gameObject)) 
			{
				balance = Wallet.Instance.Balance;
				UpdateLabel ();
			}
		}

		private void UpdateLabel()
		{
			// The balance fills placeholder {0}; for example, "{0} chips" with 1500 gives "1500
			// chips".
			label.text = string.Format (balanceTextFormat, Wallet.Instance.Balance);
		}
	}
}
