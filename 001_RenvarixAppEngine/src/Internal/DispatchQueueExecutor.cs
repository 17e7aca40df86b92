/*
 * A persistent Unity component that drains DispatchQueue every frame and posts the UnityAppReady
 * event 0.1 seconds after Awake.
 */
using UnityEngine;


namespace Renvarix.AppEngine.Internal
{
	public class DispatchQueueExecutor : MonoBehaviour
	{
		void Awake ()
		{
			DontDestroyOnLoad(transform.gameObject);
			Invoke ("DispatchReadyEvent", 0.1f);
		}
		
		private void Update () {
			DispatchQueue.Instance.RunQueue ();
		}
		
		private void DispatchReadyEvent ()
		{
            AELogger logger = AELogger.GetLogger("AppEngine/U", this.GetType().Name);
			logger.Verbose ("Dispatching event `UnityAppReady`");
			EventDispatcher.Instance.PostEvent (AppEngineInternalEvent.UnityAppReady);
		}
	}
}
