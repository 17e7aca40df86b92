// Stand-in for the Branch deep-linking SDK for Unity (global namespace): every session starts with no link.
using System.Collections.Generic;
using UnityEngine;

public class Branch
{
    public delegate void BranchCallbackWithBranchUniversalObject(BranchUniversalObject universalObject, BranchLinkProperties linkProperties, string error);

    // No link service here: the callback gets no error, an empty universal object and no control params ("no link").
    public static void initSession(BranchCallbackWithBranchUniversalObject callback)
    {
        Debug.Log("[Branch] initSession: no link");
        if (callback != null)
            callback(new BranchUniversalObject(), new BranchLinkProperties(), null);
    }
}

public class BranchUniversalObject
{
    public BranchContentMetadata metadata = new BranchContentMetadata();
}

public class BranchContentMetadata
{
    private Dictionary<string, string> customMetadata = new Dictionary<string, string>();

    public Dictionary<string, string> GetCustomMetadata()
    {
        return customMetadata;
    }
}

public class BranchLinkProperties
{
    public Dictionary<string, string> controlParams = new Dictionary<string, string>();
}
