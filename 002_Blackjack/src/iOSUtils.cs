/*
 * Doubles every percent sign, so 50% becomes 50%%, which printf-style formats need to print a
 * literal percent.
 */
using System;

public static class iOSUtils
{
    public static string EscapeString(string s)
    {
        return s.Replace("%", "%%");
    }
}
