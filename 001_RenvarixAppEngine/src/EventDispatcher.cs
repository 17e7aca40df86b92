/*
 * Abstract event hub: observers register per event type, and PostEvent sends a type, with or
 * without attributes. The shared instance is created lazily and only on Android; on other
 * platforms Instance returns null.
 */
using System.Collections.Generic;
using UnityEngine;
using Renvarix.AppEngine.Internal;


namespace Renvarix.AppEngine
{
	public abstract class EventDispatcher
	{
		private static EventDispatcher instance;

		public static EventDispatcher Instance
		{
			get {
				if(instance == null && Application.platform == RuntimePlatform.Android) {
					instance = new EventDispatcherAndroid();
				}
				return instance;
			}
		}

		public abstract void AddObserver (string eventType, IEventObserver observer);

		public abstract void RemoveObserver (string eventType, IEventObserver observer);

		public abstract void PostEvent (string eventType);

		public abstract void PostEvent (string eventType, Dictionary<string,object> attributes);
	}
}
