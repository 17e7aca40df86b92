// Stand-in for java.lang.Object (Android runtime), created through AndroidJavaObject("java.lang.Object").
namespace AndroidStandIns
{
    public class JavaLangObject
    {
    }
}
