/*
 * Turns JSON text into plain .NET values by reading a Newtonsoft JToken tree and converting it
 * recursively. Objects become string-keyed dictionaries, arrays become lists, and scalars become
 * long, double, bool or string.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace Renvarix.MiniJSON
{
	public static class Json
	{
		// Parses a JSON text into Dictionary<string,object>, List<object>, string, long, double, bool or null.
		// Returns null when the text is null or not valid JSON.
		public static object Deserialize (string json)
		{
			if(json == null) return null;
			try {
				using(JsonTextReader reader = new JsonTextReader(new StringReader(json))) {
					// Date-like strings stay strings instead of becoming DateTime tokens.
					reader.DateParseHandling = DateParseHandling.None;
					// Non-integer numbers are read as double rather than decimal, which matches
					// the Float case below.
					reader.FloatParseHandling = FloatParseHandling.Double;
					return ToObject(JToken.ReadFrom(reader));
				}
			} catch(JsonException) {
				return null;
			}
		}

		private static object ToObject (JToken token)
		{
			switch(token.Type) {
				case JTokenType.Object:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach(JProperty property in ((JObject)token).Properties()) {
						dict[property.Name] = ToObject(property.Value);
					}
					return dict;
				case JTokenType.Array:
					List<object> list = new List<object>();
					foreach(JToken item in (JArray)token) {
						list.Add(ToObject(item));
					}
					return list;
				case JTokenType.Integer:
					return token.Value<long>();
				case JTokenType.Float:
					return token.Value<double>();
				case JTokenType.Boolean:
					return token.Value<bool>();
				case JTokenType.String:
					return token.Value<string>();
				default:
					// JSON null, and any other token kind, maps to null.
					return null;
			}
		}
	}
}
