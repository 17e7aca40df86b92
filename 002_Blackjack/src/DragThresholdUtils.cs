/*
 * On start, scales the event system's drag threshold by screen dpi over 160, so 10 pixels at 480
 * dpi becomes 30.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragThresholdUtils : MonoBehaviour
{
    void Start()
    {
        int currentDragThreshold = EventSystem.current.pixelDragThreshold;
        // Mathf.Max keeps the original value on low-dpi screens or when Screen.dpi reports 0.
        EventSystem.current.pixelDragThreshold = Mathf.Max(currentDragThreshold, (int)(currentDragThreshold * Screen.dpi / 160f));
    }
}
