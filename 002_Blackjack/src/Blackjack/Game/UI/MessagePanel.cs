/*
 * Spawns a result label under a parent, choosing the prefab by the EndingReason value and passing
 * it the message and reason.
 */
using UnityEngine;

namespace Blackjack.Game.UI
{
    public class MessagePanel : MonoBehaviour
    {
        [SerializeField] private Transform resultLabelParent;
        [SerializeField] private GameObject[] resultPrefabs;

        public void ShowMessage(string message, EndingReason reason)
        {
            // resultPrefabs must follow the order of EndingReason, with one prefab per value.
            var prefabIndex = (int)reason;
            var label = Instantiate(resultPrefabs[prefabIndex]);
            label.transform.SetParent(resultLabelParent, false);
            label.GetComponent<ResultLabel>().SetData(message, reason);
        }
    }
}
