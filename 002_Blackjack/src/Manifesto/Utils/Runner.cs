using Manifesto.GameFlow;
using UnityEngine;

namespace Manifesto.Utils
{
    /// <summary>
    /// A persistent object that runs coroutines for classes that are not MonoBehaviours:
    /// Runner.Instance.StartCoroutine(...).
    /// </summary>
    public class Runner : MonoBehaviour
    {
        private static Runner instance;

        public static Runner Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = ManagerObjectsController.AddManagerObject<Runner>();
                }
                return instance;
            }
        }
    }
}
