/*
 * Event type strings for initialization completing and remote attributes becoming available.
 */
namespace Renvarix.AppEngine
{
	public static class AppEngineEvent
	{
		public const string InitializationComplete = "AppEngineEvent_InitializationComplete";
		public const string RemoteAttributesAvailable = "AppEngineEvent_RemoteAttributesAvailable";
	}
}
