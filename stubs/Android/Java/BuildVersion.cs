// Stand-in for android.os.Build$VERSION (Android runtime): the device's SDK level.
namespace AndroidStandIns
{
    public static class BuildVersion
    {
        public static int SDK_INT = 28;
    }
}
