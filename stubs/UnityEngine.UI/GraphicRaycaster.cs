// Stand-in for UnityEngine.UI.GraphicRaycaster (Unity UI): no raycasting here.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : UIBehaviour
    {
    }
}
