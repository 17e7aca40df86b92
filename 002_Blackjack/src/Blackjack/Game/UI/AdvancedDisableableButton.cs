/*
 * Lets a Button fire a separate event when clicked while disabled. A Button that is not
 * interactable ignores clicks, so Disable adds an EventTrigger that catches pointer clicks and
 * routes them to OnButtonClick, which picks the enabled or disabled event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Blackjack.Game.UI
{
	[RequireComponent(typeof(Button))]
	public class AdvancedDisableableButton : MonoBehaviour 
	{
		public bool Enabled { get; private set; }
		
		[SerializeField]
		Button.ButtonClickedEvent		eventWhenEnabled;
		[SerializeField]
		Button.ButtonClickedEvent		eventWhenDisabled;

		Button			button;
		EventTrigger	trigger;

		void Awake()
		{
			button = GetComponent<Button>();
			button.onClick.AddListener(OnButtonClick);
			// Enabled starts false, so the guard in Enable does not skip this first call and the
			// button is made interactable.
			Enable();
		}

		public void Enable()
		{
			if(Enabled)
			{
				return;
			}

			Enabled = true;
			button.interactable = true;

			// With the trigger gone, an enabled click reaches OnButtonClick only once, through
			// onClick.
			RemoveDisabledTrigger();
		}

		public void Disable()
		{
			if(!Enabled)
			{
				return;
			}
			
			Enabled = false;
			button.interactable = false;

			AddDisabledTrigger();
		}

		private void AddDisabledTrigger()
		{
			trigger = gameObject.AddComponent<EventTrigger>();
			var pointerClick = new EventTrigger.Entry();
			pointerClick.eventID = EventTriggerType.PointerClick;
			pointerClick.callback.AddListener((eventData) => { OnButtonClick(); });

			trigger.triggers.Add(pointerClick);
		}

		private void RemoveDisabledTrigger()
		{
			if(trigger)
			{
				Destroy(trigger);
			}
		}

		public void OnButtonClick()
		{
			if(Enabled)
			{
				eventWhenEnabled.Invoke();
			}
			else
			{
				eventWhenDisabled.Invoke();
			}
		}
	}
}
