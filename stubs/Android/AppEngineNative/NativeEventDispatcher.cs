// Stand-in for com.renvarix.appengine.eventdispatcher.EventDispatcher (the phone's native app-engine library): the native event bus.
using System.Collections.Generic;
using UnityEngine;

namespace AndroidStandIns
{
    public class NativeEventDispatcher
    {
        private static NativeEventDispatcher instance;
        private readonly Dictionary<string, List<AndroidJavaProxy>> observers = new Dictionary<string, List<AndroidJavaProxy>>();

        static NativeEventDispatcher()
        {
            EngineLoop.Resetting += () =>
            {
                if (instance != null)
                {
                    instance.observers.Clear();
                }
            };
        }

        public static NativeEventDispatcher getInstance()
        {
            if (instance == null)
            {
                instance = new NativeEventDispatcher();
            }
            return instance;
        }

        public void addObserver(string eventType, AndroidJavaProxy observer)
        {
            List<AndroidJavaProxy> list;
            if (!observers.TryGetValue(eventType, out list))
            {
                list = new List<AndroidJavaProxy>();
                observers.Add(eventType, list);
            }
            list.Add(observer);
        }

        public void unityRemoveObserver(string eventType, AndroidJavaProxy observer)
        {
            List<AndroidJavaProxy> list;
            if (observers.TryGetValue(eventType, out list))
            {
                list.Remove(observer);
            }
        }

        public void postEvent(string eventType, object sender)
        {
            postEvent(eventType, sender, null);
        }

        // Calls notifyEvent(event) on every observer of the type, in the order they were added.
        public void postEvent(string eventType, object sender, string jsonAttributes)
        {
            List<AndroidJavaProxy> list;
            if (!observers.TryGetValue(eventType, out list))
            {
                return;
            }
            NativeEvent evt = new NativeEvent(eventType, jsonAttributes);
            foreach (AndroidJavaProxy observer in list.ToArray())
            {
                observer.Invoke("notifyEvent", new object[] { evt });
            }
        }
    }
}
