/*
 * Treats DateTime.MinValue, which equals default(DateTime), as meaning no date was set.
 */
using System;

public static class DateUtils
{
    public static bool IsValidDate(DateTime date)
    {
        return date != DateTime.MinValue;
    }
}
