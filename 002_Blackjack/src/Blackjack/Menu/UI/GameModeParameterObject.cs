/*
 * Hides this object when the mode has no parameter value whose definition name equals
 * parameterKey. It never reactivates the object, so a hidden object stays hidden even if Setup
 * runs again with a matching mode.
 */
using System.Collections.Generic;
using Manifesto.GameModes;
using UnityEngine;

namespace Blackjack.Menu.UI
{
	public class GameModeParameterObject : MonoBehaviour, IGameModeUIElement
	{
		[SerializeField] private string parameterKey;

		public void Setup (GameMode mode, List<Parameter> parameters)
		{
			bool isObjectActive = false;
			
			foreach(ParameterValue pv in mode.Parameters)
			{
				Parameter param = parameters[pv.ParamID];
				if(param.Name == parameterKey)
				{
					isObjectActive = true;
				}
			}

			if(!isObjectActive)
			{
				gameObject.SetActive(false);
			}
		}
	}
}
