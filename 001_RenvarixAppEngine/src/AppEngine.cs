using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Renvarix.AppEngine.Internal;


namespace Renvarix.AppEngine
{
	public class AppEngine
	{
		private static AppEngine instance;
		private AndroidJavaObject javaAPI;
		private RemoteAttributes remoteAttributes;

		public static AppEngine Instance
		{
			get {
				if(instance == null) {
					instance = new AppEngine();
				}
				return instance;
			}
		}

		public RemoteAttributes RemoteAttributes
		{
			get {
				if(remoteAttributes == null) {
					remoteAttributes = new RemoteAttributesAndroid();
				}
				return remoteAttributes;
			}
		}

		private AppEngine ()
		{
			// Getting the native API initializes the native side (event dispatcher included).
			javaAPI = AppEngineAndroidAPI.JavaAPI;

			// Native events reach the observers through the DispatchQueue, which this object runs every frame.
			GameObject executor = new GameObject("AppEngineDispatchQueueExecutor");
			executor.AddComponent<DispatchQueueExecutor>();
		}

		public void ExecuteTrigger (string triggerName)
		{
			javaAPI.Call("executeTrigger", triggerName);
		}

		public void ExecuteTrigger (string triggerName, Dictionary<string, Dictionary<string, string>> parameters)
		{
			javaAPI.Call("executeTrigger", triggerName, JsonConvert.SerializeObject(parameters));
		}
	}
}
