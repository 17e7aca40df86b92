/*
 * Fills a Text with the value of the mode parameter whose definition name equals parameterKey.
 * ParamID indexes the shared definitions list. Without a format, the raw value is shown; otherwise
 * the fetched value fills {0}. If several values match, the last one wins, and with none the text
 * is left unchanged.
 */
using System.Collections.Generic;
using Manifesto.GameModes;
using UnityEngine;
using UnityEngine.UI;

namespace Blackjack.Menu.UI
{
	[RequireComponent(typeof(Text))]
	public class GameModeParameterLabel : MonoBehaviour, IGameModeUIElement
	{
		[SerializeField] private string parameterKey;
		[SerializeField] private string format;
		
		public void Setup (GameMode mode, List<Parameter> parameters)
		{
			foreach(ParameterValue pv in mode.Parameters)
			{
				Parameter param = parameters[pv.ParamID];
				if(param.Name == parameterKey)
				{
					if(string.IsNullOrEmpty(format))
					{
						GetComponent<Text>().text = pv.Value;
					}
					else
					{
						GetComponent<Text>().text = string.Format(format, param.FetchValue(pv));
					}
				}
			}
		}
	}
}
