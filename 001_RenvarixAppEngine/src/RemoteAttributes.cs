/*
 * Typed reads of remote attribute values by key; every getter except the string one returns a
 * nullable type.
 */
namespace Renvarix.AppEngine
{
	public abstract class RemoteAttributes
	{
		public abstract string getStringValue (string key);

		public abstract int? getIntValue (string key);

		public abstract long? getLongValue (string key);

		public abstract float? getFloatValue (string key);

		public abstract double? getDoubleValue (string key);

		public abstract bool? getBooleanValue (string key);
	}
}
