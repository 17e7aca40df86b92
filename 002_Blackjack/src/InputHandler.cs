/*
 * Turns off multi-touch input once this component starts.
 */
using UnityEngine;

public class InputHandler : MonoBehaviour
{
    private void Start()
    {
        Input.multiTouchEnabled = false;
    }
}
