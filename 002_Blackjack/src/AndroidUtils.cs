/*
 * Reads the running Android SDK level from android.os.Build.VERSION.SDK_INT through a JNI class
 * handle that is disposed after the read.
 */
using UnityEngine;

public static class AndroidUtils
{
    public const int ANDROID_SDK_LOLLIPOP = 21;

    public static int GetAndroidSDKVersionCode()
    {
        using (var version = new AndroidJavaClass("android.os.Build$VERSION"))
        {
            return version.GetStatic<int>("SDK_INT");
        }
    }

}
