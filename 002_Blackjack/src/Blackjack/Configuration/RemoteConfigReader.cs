/*
 * Reads typed values out of a RemoteAttributes source, one named attribute per call. A value
 * reaches the caller only through the setter, and only when it is present and well formed, so the
 * caller's current value stays otherwise. Exceptions are logged and not rethrown.
 */
using System;
using Renvarix.AppEngine;
using Newtonsoft.Json;
using UnityEngine;

namespace Blackjack.Configuration
{
	public class RemoteConfigReader
	{
        private RemoteAttributes attributes;
		public RemoteConfigReader(RemoteAttributes attributes)
		{
            this.attributes = attributes;
		}

		public void FetchVector2(string variable, Action<Vector2> setter)
		{
			try
			{
                string json = attributes.getStringValue(variable);
				if (!string.IsNullOrEmpty(json))
				{
					// Expects a JSON array of exactly two integers: "[3,2]" gives Vector2(3,2),
					// while one or three elements leave the setter uncalled.
					var array = JsonConvert.DeserializeObject<int[]>(json);
					if (array != null && array.Length == 2)
						setter(new Vector2(array[0], array[1]));
				}
			}
			catch (Exception e)
			{
				Debug.LogErrorFormat("AppEngine: Error fetching Vector2 attribute {0}. \nError: {1}", variable, e.Message);
			}
		}

		public void FetchInt(string variable, Action<int> setter)
		{
			try 
			{
                // A null result means the attribute has no int value, so the setter is skipped.
                var value = attributes.getIntValue(variable);
				if (value != null)
					setter(value.Value);
			}
			catch(Exception e)
			{
				Debug.LogErrorFormat("AppEngine: Error fetching int attribute {0}. \nError: {1}", variable, e.Message);
			}
		}

		public void FetchIntArray(string variable, Action<int[]> setter)
		{
			try 
			{
                string json = attributes.getStringValue(variable);
				var list = new System.Collections.Generic.List<int>();
				if (!string.IsNullOrEmpty(json))
				{
					// Removes the brackets and splits on commas, skipping empty pieces: "[1,,3]"
					// gives {1,3}, and "[]" calls the setter with an empty array. A non-numeric
					// piece throws, so nothing is set.
					json = json.Replace("[", string.Empty);
					json = json.Replace("]", string.Empty);
					var array = json.Split(new [] { "," }, StringSplitOptions.None);
					for (int i = 0; i < array.Length; i++)
					{
						if (!string.IsNullOrEmpty(array[i]))
							list.Add(int.Parse(array[i]));
					}
					setter(list.ToArray());
				}
			}
			catch(Exception e)
			{
				Debug.LogErrorFormat("AppEngine: Error fetching int attribute {0}. \nError: {1}", variable, e.Message);
			}
		}

		public void FetchString(string variable, Action<string> setter)
		{
			try
			{
                var value = attributes.getStringValue(variable);
				// Both null and empty strings count as absent.
				if (!string.IsNullOrEmpty(value))
					setter(value);
			}
			catch (Exception e)
			{
				Debug.LogErrorFormat("AppEngine: Error fetching string attribute {0}. \nError: {1}", variable,
					e.Message);
			}
		}
	}
}
