/*
 * Converts between TimeSpan values or seconds and hh:mm:ss text.
 */
using System;
using System.Linq;

public class TimeUtils {

    public TimeUtils()
    {
    }

    public static string TimeToString(TimeSpan time)
    {
        // TotalHours keeps hours past a day, so 27 hours shows as 27:00:00; 3725 seconds gives
        // 01:02:05.
        return string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
    }

    public static string TimeInSecondsToString(float seconds)
    {
        var time = TimeSpan.FromSeconds(seconds);
        return TimeToString(time);
    }

    public static TimeSpan StringToTime(string timeAsString)
    {
        // Counts the colons, so 05:30 gets 0: prepended and parses as 5 minutes 30 seconds,
        // while 12:05:30 reads as 12 hours and 1:12:05:30 as 1 day 12 hours 5 minutes 30 seconds.
        if (timeAsString.Count((c) => c == ':') < 2)
        {
            timeAsString = "0:" + timeAsString;
        }
        TimeSpan result;
        if (!TimeSpan.TryParse(timeAsString, out result))
        {
            // Unparseable text yields zero rather than throwing; a null string throws earlier, in
            // Count.
            result = TimeSpan.Zero;
        }
        return result;
    }

    public static float StringToTimeInSeconds(string timeAsString)
    {
        var time = StringToTime(timeAsString);
        float seconds = (float)time.TotalSeconds;

        return seconds;
    }
}
