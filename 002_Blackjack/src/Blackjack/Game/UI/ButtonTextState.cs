/*
 * Mirrors a Button's color-transition state onto a Text, also in edit mode. Each frame it reads
 * the color rendered on the button's target graphic and, when that color changes, applies the text
 * color whose matching button state color is equal to it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Blackjack.Game.UI
{
	[RequireComponent(typeof(Button))]
	[ExecuteInEditMode]
	public class ButtonTextState : MonoBehaviour 
	{
		[SerializeField]
		Text		 				target;
		Text		 				prevTarget;
		Button	 					button;

		[SerializeField]
		Color		 				normalColor =		Color.white;
		[SerializeField]
		Color		 				highlightedColor =	Color.white;
		[SerializeField]
		Color		 				pressedColor =		Color.white;
		[SerializeField]
		Color		 				disabledColor =		new Color(0.7f, 0.7f, 0.7f, 0.5f);
		Color						prevButtonColor;

		void Start()
		{
			if(!target)
			{
				target = GetComponentInChildren<Text>();
				// Without an assigned target, the inspector colors are overwritten with the found
				// Text's current color, so all four states start out identical.
				LoadDefaultColors();
			}

			button = GetComponent<Button>();
			prevTarget = target;
		}

		void Update()
		{
			if(target)
			{
				if(prevTarget != target)
				{
					prevTarget = target;
					LoadDefaultColors();
				}

				Color curButtonColor = button.targetGraphic.canvasRenderer.GetColor();

				if(curButtonColor != prevButtonColor)
				{
					// Colors in the middle of a transition match no state exactly, so the text
					// keeps its last color until a state color is reached.
					if(curButtonColor == button.colors.normalColor)
					{
						target.color = normalColor;
					}
					else if(curButtonColor == button.colors.disabledColor)
					{
						target.color = disabledColor;
					}
					else if(curButtonColor == button.colors.pressedColor)
					{
						target.color = pressedColor;
					}
					else if(curButtonColor == button.colors.highlightedColor)
					{
						target.color = highlightedColor;
					}

					prevButtonColor = curButtonColor;
				}
			}
		}

		void LoadDefaultColors()
		{
			normalColor = target.color;
			highlightedColor = target.color;
			pressedColor = target.color;
			disabledColor = target.color;
		}
	}
}
