// Stand-in for the Java class loader behind Unity's Android JNI bridge: Java class names mapped to the C# classes standing in for them.
using System;
using System.Collections.Generic;

namespace AndroidStandIns
{
    // A stand-in Java class is a C# class whose public members carry the Java names:
    // constructors, instance methods, static methods and static fields.
    public static class JavaClassRegistry
    {
        private static readonly Dictionary<string, Type> classes = new Dictionary<string, Type>
        {
            { "java.lang.Object", typeof(JavaLangObject) },
            { "com.renvarix.appengine.AppEngineAPI", typeof(NativeAppEngineAPI) },
            { "com.renvarix.appengine.eventdispatcher.EventDispatcher", typeof(NativeEventDispatcher) },
            { "com.renvarix.appengine.log.Logger", typeof(NativeLogger) },
        };

        public static Type Find(string javaClassName)
        {
            Type standIn;
            if (!classes.TryGetValue(javaClassName, out standIn))
            {
                throw new Exception("java.lang.ClassNotFoundException: " + javaClassName);
            }
            return standIn;
        }
    }
}
