/*
 * Reads remote attributes from the Java object that the native API returns from
 * getRemoteAttributes. Each value is fetched as a string and parsed into the requested type in C#.
 * Every getter returns null for a null key, a missing value, or text that does not parse.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices.ComTypes;
using UnityEngine;

namespace Renvarix.AppEngine.Internal
{
	public class RemoteAttributesAndroid: RemoteAttributes
	{
		private AndroidJavaObject remoteAttributesApi;

		public RemoteAttributesAndroid ()
		{
			remoteAttributesApi = AppEngineAndroidAPI.JavaAPI.Call<AndroidJavaObject>("getRemoteAttributes");
		}

		override public String getStringValue (String key)
		{
			if(key == null) return null;
			return remoteAttributesApi.Call<String>("getStringValue", key);
		}

		override public int? getIntValue (String key)
		{
			if(key == null) return null;
			String strValue = remoteAttributesApi.Call<String>("getStringValue", key);
			if(strValue == null) return null;
			int value;
			// Parsing uses the current culture; for example "42" gives 42, while "4.2" or
			// "99999999999" give null.
			if(int.TryParse(strValue, out value)) return value;
			return null;
		}

		override public long? getLongValue (String key)
		{
			if(key == null) return null;
			String strValue = remoteAttributesApi.Call<String>("getStringValue", key);
			if(strValue == null) return null;
			long value;
			if(long.TryParse(strValue, out value)) return value;
			return null;
		}

		override public float? getFloatValue (String key)
		{
			if(key == null) return null;
			String strValue = remoteAttributesApi.Call<String>("getStringValue", key);
			if(strValue == null) return null;
			float value;
			// With the invariant culture, "1.5" parses as 1.5 whatever the device locale is, while
			// "1,5" gives null.
			if(float.TryParse(strValue, NumberStyles.Float, CultureInfo.InvariantCulture, out value)) return value;
			return null;
		}

		override public double? getDoubleValue (String key)
		{
			if(key == null) return null;
			String strValue = remoteAttributesApi.Call<String>("getStringValue", key);
			if(strValue == null) return null;
			double value;
			if(double.TryParse(strValue, NumberStyles.Float, CultureInfo.InvariantCulture, out value)) return value;
			return null;
		}

		override public bool? getBooleanValue (String key)
		{
			if(key == null) return null;
			String strValue = remoteAttributesApi.Call<String>("getStringValue", key);
			if(strValue == null) return null;
			bool value;
			// bool.TryParse accepts only "true" or "false", ignoring case and surrounding
			// whitespace, so "1" or "yes" give null.
			if(bool.TryParse(strValue, out value)) return value;
			return null;
		}
	}
}
