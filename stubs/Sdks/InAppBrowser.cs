// Stand-in for the InAppBrowser plugin (global namespace): pages are printed and recorded, nothing is shown.
using System.Collections.Generic;
using UnityEngine;

public static class InAppBrowser
{
    public class DisplayOptions
    {
        public string pageTitle;
        public string backButtonText;
    }

    // URLs and local files opened so far (host/test inspection).
    public static List<string> OpenedPages = new List<string>();

    public static void OpenURL(string URL, DisplayOptions displayOptions)
    {
        OpenedPages.Add(URL);
        Debug.Log("[InAppBrowser] " + URL);
    }

    public static void OpenLocalFile(string filePath, DisplayOptions displayOptions)
    {
        OpenedPages.Add(filePath);
        Debug.Log("[InAppBrowser] " + filePath);
    }
}
