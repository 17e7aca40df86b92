using System;
using System.Net.NetworkInformation;
using UnityEngine;

public static class InternetUtils
{
    private const double PING_INTERVAL_IN_SECONDS = 3;

    private static bool intranet = false;
    private static DateTime lastIntranetPing;

    public static bool HasInternetConnection()
    {
        try
        {
            System.Net.Dns.GetHostEntry("www.google.com");
            return true;
        }
        catch(Exception e)
        {
            Debug.LogError(e.Message);
            return false;
        }
    }
}
