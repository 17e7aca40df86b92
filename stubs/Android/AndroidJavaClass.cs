// Stand-in for UnityEngine.AndroidJavaClass (Unity Android JNI bridge): a stand-in Java class from JavaClassRegistry, for static calls.
using AndroidStandIns;

namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            javaClass = JavaClassRegistry.Find(className);
        }
    }
}
