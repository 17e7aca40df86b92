// Stand-in for UnityEngine.MonoBehaviour (Unity engine): script base; messages are called by reflection, coroutines run on the simulated clock.
using System.Collections;
using UnityEngine.Internal;

namespace UnityEngine
{
    /// <summary>
    /// Only these three members exist in this stub; Unity's MonoBehaviour also has string-named
    /// coroutines, StopAllCoroutines, InvokeRepeating, CancelInvoke and more.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("Coroutine couldn't be started: the routine is null.");
                return null;
            }
            if (m_Destroyed)
            {
                return null;
            }
            if (!m_GameObject.m_IsAsset && !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Scheduler.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.m_Owner == this)
            {
                Scheduler.Stop(routine);
            }
        }

        public void Invoke(string methodName, float time)
        {
            Scheduler.AddInvoke(this, methodName, time);
        }
    }
}
