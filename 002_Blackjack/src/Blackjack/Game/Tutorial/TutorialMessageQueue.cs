/*
 * Hands out tutorial steps in list order, releasing each only when a counter that callers advance
 * through IncrementOrder or SetOrder matches it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Blackjack.Game.Data.Tutorial;

namespace Blackjack.Game.Tutorial
{
	public class TutorialMessageQueue
	{
		public List<TutorialStep> Messages { get { return messages; } }
		public bool Seen { get; private set; }

		private int							currentOrder;
		private int							currentMessageIndex;
		private List<TutorialStep>			messages = new List<TutorialStep>();
		

		public void IncrementOrder()
		{
			currentOrder++;
		}

		public void SetOrder(int nextGameIndex)
		{
			currentOrder = nextGameIndex;
		}

		public TutorialStep TryFetchNextMessage()
		{
			if(currentMessageIndex < messages.Count)
			{
				// A step marked AfterPrevious is released whatever the counter holds; otherwise a
				// step that does not match blocks every later one.
				if(currentOrder == messages[currentMessageIndex].Order || messages[currentMessageIndex].TriggerEvent == TutorialStep.TutorialEvent.AfterPrevious)
				{
					TutorialStep nextMessage = messages[currentMessageIndex];
					currentMessageIndex++;
					return nextMessage;
				}
			}
			else
			{
				// Set by the first call after the last step was returned, not by the call that
				// returned it.
				Seen = true;
			}
			
			return null;
		}
	}
}
