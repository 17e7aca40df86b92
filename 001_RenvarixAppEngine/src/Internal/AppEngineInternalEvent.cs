/*
 * Event type string for the internal Unity-app-ready signal.
 */
namespace Renvarix.AppEngine.Internal
{
	public static class AppEngineInternalEvent
	{
		public const string UnityAppReady = "AppEngineInternalEvent_UnityAppReady";
	}
}
