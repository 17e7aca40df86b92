// Stand-in for UnityEngine.EventSystems.BaseEventData and PointerEventData (Unity UI): the data handed to event handlers; nothing reads whether it was used.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public void Use()
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
    }
}
