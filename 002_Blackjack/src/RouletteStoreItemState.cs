/*
 * States for a bonus wheel store item, None through Disable, numbered 0 to 3.
 */
using UnityEngine;

public enum RouletteStoreItemState
{
    None,
    Enable,
    Reset,
    Disable
}
