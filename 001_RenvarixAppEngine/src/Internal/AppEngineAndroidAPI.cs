/*
 * Caches the native API object, fetched through the Java class's static getInstance on first
 * access and reused afterwards.
 */
using UnityEngine;


namespace Renvarix.AppEngine.Internal
{
	public static class AppEngineAndroidAPI
	{
		private static AndroidJavaObject javaAPI;

		public static AndroidJavaObject JavaAPI
		{
			get {
				if(javaAPI == null) {
					AndroidJavaClass apiClass = new AndroidJavaClass("com.renvarix.appengine.AppEngineAPI");
					javaAPI = apiClass.CallStatic<AndroidJavaObject>("getInstance");
				}
				return javaAPI;
			}
		}
	}
}
