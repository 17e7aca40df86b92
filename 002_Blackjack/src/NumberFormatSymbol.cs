/// <summary>
/// Suffix choices for number formatting, NONE through B, numbered 0 to 3.
/// </summary>
public enum NumberFormatSymbol {
    NONE,
    K,
    M,
    B,
}
