/*
 * Bridges event dispatching to a native Java EventDispatcher through Unity's Java interop.
 * AddObserver wraps each C# observer in an AndroidJavaProxy and registers that proxy natively for
 * one event type. Two dictionaries track which C# observers listen to each event type and which
 * proxies belong to each observer, so RemoveObserver can find the proxy to unregister. Posting is
 * forwarded to Java, with any attributes serialized to JSON. Native callbacks are pushed onto
 * DispatchQueue, so C# observers are notified only when that queue is next run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Renvarix.MiniJSON;
using Newtonsoft.Json;


namespace Renvarix.AppEngine.Internal
{
	public class EventDispatcherAndroid : EventDispatcher
	{
		private AndroidJavaObject nativeEventDispatcher;
		/// <summary>
		/// Maps each event type to its C# observers; it blocks duplicate registrations and also
		/// serves as the lock for adding and removing.
		/// </summary>
		private Dictionary<string, List<IEventObserver>> eventObservers;
		/// <summary>
		/// Passed as the sender argument of every native postEvent call.
		/// </summary>
		private readonly AndroidJavaObject dispatchingObject;
		/// <summary>
		/// Maps each C# observer to the proxies made for it, one per event type it was added for.
		/// </summary>
		private Dictionary<IEventObserver, List<EventObserver>> observerMapping;
		
		public EventDispatcherAndroid () {
			// We need to call AppEngine.Instance(); we *need* the native EventDispatcher to be initialized.
			AppEngine ensure_me_initialized = AppEngine.Instance;
			AndroidJavaClass eventDispatcherSingleton = new AndroidJavaClass("com.renvarix.appengine.eventdispatcher.EventDispatcher");
			nativeEventDispatcher = eventDispatcherSingleton.CallStatic<AndroidJavaObject>("getInstance");
			eventObservers = new Dictionary<string,List<IEventObserver>>();
			dispatchingObject = new AndroidJavaObject("java.lang.Object");
			observerMapping = new Dictionary<IEventObserver, List<EventObserver>>();
		}

		override public void AddObserver (string eventType, IEventObserver observer)
		{
			lock(eventObservers) {
				List<IEventObserver> observers = null; 
				if(!eventObservers.TryGetValue(eventType, out observers)) {
					observers = new List<IEventObserver>();
					eventObservers.Add (eventType, observers);
				}
				
				// Adding the same observer twice for one type does nothing, so no second proxy is
				// created.
				if(observers.Contains(observer)) return;
				
				observers.Add (observer);
				EventObserver androidObserver = new EventObserver(observer, eventType);
				List<EventObserver> androidObserverList = null;
				if(observerMapping.TryGetValue (observer, out androidObserverList)) {
					androidObserverList.Add(androidObserver);
				} else {
					androidObserverList = new List<EventObserver>();
					androidObserverList.Add(androidObserver);

					try {
						observerMapping.Add(observer, androidObserverList);
					} catch(Exception e) {
						Debug.LogError("Problems add observer in observerMapping.Add (observer, androidObserverList)\n" + e.Message);
					}
				}
				
				nativeEventDispatcher.Call("addObserver", new object[]{eventType, androidObserver});
			}
		}

		override public void RemoveObserver (string eventType, IEventObserver observer)
		{
			lock(eventObservers) {
				List<IEventObserver> observers = null;
				if(eventObservers.TryGetValue(eventType, out observers)) {
					observers.Remove(observer);
					// Empty lists are dropped, so the dictionary keeps only types that have
					// observers.
					if(observers.Count == 0) eventObservers.Remove(eventType);

					List<EventObserver> observersList = null;
					if(observerMapping.TryGetValue (observer, out observersList)) {
						EventObserver foundObserver = null;
						foreach(EventObserver o in observersList) {
							// AddObserver creates at most one proxy per observer and type, so the
							// first match is the one to unregister.
							if(o.observedEvent == eventType) {
								foundObserver = o;
								break;
							}
						}
						if(foundObserver != null) {
							nativeEventDispatcher.Call("unityRemoveObserver", new object[]{eventType, foundObserver});
							observersList.Remove(foundObserver);
						}
					}
				}
			}
		}
		
		override public void PostEvent (string eventType)
		{
			nativeEventDispatcher.Call("postEvent", new object[]{eventType, dispatchingObject});
		}
		
		override public void PostEvent (string eventType, Dictionary<string,object> attributes)
		{
			// Attributes reach Java as a JSON string; notifyEvent turns them back into a
			// dictionary with MiniJSON.
			nativeEventDispatcher.Call("postEvent", new object[] { eventType, dispatchingObject, JsonConvert.SerializeObject (attributes) } );
		}
		
		/// <summary>
		/// Implements the native IEventObserver interface for Java, which calls its lower-case
		/// methods by name through the proxy.
		/// </summary>
		private class EventObserver : AndroidJavaProxy
		{
			public IEventObserver unityObserver;
			public string observedEvent;
			private AELogger logger = AELogger.GetLogger("AppEngine/U", "EventDispatcherAndroid.EventObserver");

			public EventObserver (IEventObserver observer, string eventName) : base("com.renvarix.appengine.eventdispatcher.IEventObserver")
			{
				unityObserver = observer;
				observedEvent = eventName;
			}
			
			/// <summary>
			/// Called from Java; reading the Java event and notifying the C# observer are both
			/// deferred until DispatchQueue runs.
			/// </summary>
			void notifyEvent(AndroidJavaObject aeEvent)
			{
				logger.Verbose ("AndroidJavaProxy.notifyEvent()");
				DispatchQueue.Instance.ExecuteAsync(delegate {
					// Get values from java aeEvent
					string type = aeEvent.Call<string>("getType");
					string jsonString = aeEvent.Call<string>("getJsonAttributes");
					AEEvent evt = null;
					// A null JSON string gives an event without attributes; JSON that is not an
					// object gives null attributes through the as cast.
					if (jsonString != null) {
						Dictionary<string,object> attributes = Json.Deserialize(jsonString) as Dictionary<string,object>;
						evt = new AEEvent(type, attributes);
					} else {
						evt = new AEEvent(type);
					}
					this.unityObserver.notifyEvent(evt);
				});
			}

			/// <summary>
			/// These answer the java.lang.Object methods that Java may call on the proxy by
			/// forwarding them to their C# counterparts.
			/// </summary>
			bool equals(AndroidJavaObject o) { return Equals(o); }
			int hashCode() { return GetHashCode(); }
			string toString() { return ToString(); }
		}
	}
}
