/*
 * Event value holding a type string and an attribute map; the one-argument constructor supplies an
 * empty map, the other stores the given map as is.
 */
using System.Collections.Generic;


namespace Renvarix.AppEngine
{
	public class AEEvent
	{
		public string Type { get; private set; }
		public Dictionary<string, object> Attributes { get; private set; }

		public AEEvent (string type) : this(type, new Dictionary<string, object>())
		{
		}

		public AEEvent (string type, Dictionary<string, object> attributes)
		{
			Type = type;
			Attributes = attributes;
		}
	}
}
