/*
 * Serializable roulette slot holding a value, a weight and hex colours. EmptyReward returns a
 * zero-value, zero-weight, black-on-white slot.
 */
using System;
using UnityEngine;

namespace Blackjack.Rewards
{
	[Serializable]
	public class RouletteReward
	{
		public int Value;
		public int Weight;
		public string TextColor;
		public string BackgroundColor;

		public static RouletteReward EmptyReward()
		{
			return new RouletteReward {
				Value = 0, 
				Weight = 0,
				TextColor = "#000000",
				BackgroundColor = "#ffffff",
			};
		}
	}
}
