using SynoRel;

public static class LocalizeStringExtensions
{
    /// <summary>
    /// The text of this key in the device language, or the key itself when it has none.
    /// </summary>
    public static string Localize(this string key)
    {
        return LocalizeManager.Instance.GetText(key);
    }
}
