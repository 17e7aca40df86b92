// Stand-in for UnityEngine.Events.UnityEventBase, UnityEvent and UnityEvent<T0> (Unity engine): runtime listeners only, no persistent (editor) calls.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        private List<UnityAction> calls;

        /// <summary>
        /// Unlike Unity's UnityEvent, no RemoveListener or RemoveAllListeners exists, so a listener
        /// added here stays for the event's lifetime.
        /// </summary>
        public void AddListener(UnityAction call)
        {
            if (calls == null)
            {
                calls = new List<UnityAction>();
            }
            calls.Add(call);
        }

        public void Invoke()
        {
            if (calls == null)
            {
                return;
            }
            foreach (UnityAction call in calls.ToArray())
            {
                call();
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        private List<UnityAction<T0>> calls;

        public void AddListener(UnityAction<T0> call)
        {
            if (calls == null)
            {
                calls = new List<UnityAction<T0>>();
            }
            calls.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            if (calls == null)
            {
                return;
            }
            foreach (UnityAction<T0> call in calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}
