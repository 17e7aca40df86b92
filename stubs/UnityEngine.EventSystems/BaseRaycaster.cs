// Stand-in for UnityEngine.EventSystems.BaseRaycaster (Unity UI): no raycasting here.
namespace UnityEngine.EventSystems
{
    public abstract class BaseRaycaster : UIBehaviour
    {
    }
}
