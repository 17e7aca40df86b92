/*
 * Spin button modes, Spin, Stop and Disable, numbered 0 to 2.
 */
using UnityEngine;

public enum  SpinButtonState
{
    Spin,Stop,Disable
    
}
