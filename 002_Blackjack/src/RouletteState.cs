/*
 * Bonus wheel phases, ReadyToSpin, Spinning and Stopping, numbered 0 to 2.
 */
using UnityEngine;


public enum  RouletteState
{
    ReadyToSpin,
    Spinning,
    Stopping
}
