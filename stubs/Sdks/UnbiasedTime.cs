// Stand-in for the Unbiased Time plugin (global namespace): the device clock plus a settable offset.
using System;

public class UnbiasedTime
{
    private static UnbiasedTime instance;

    // Host/test hook: added to the device clock, e.g. TimeSpan.FromDays(1) to be on the next day.
    public static TimeSpan Offset = TimeSpan.Zero;

    public static UnbiasedTime Instance
    {
        get
        {
            if (instance == null)
                instance = new UnbiasedTime();
            return instance;
        }
    }

    public DateTime Now()
    {
        return DateTime.Now + Offset;
    }
}
