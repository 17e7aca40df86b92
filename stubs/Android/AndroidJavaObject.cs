// Stand-in for UnityEngine.AndroidJavaObject (Unity Android JNI bridge): an object of a stand-in Java class from JavaClassRegistry.
using System;
using AndroidStandIns;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal Type javaClass;
        internal object javaInstance;

        internal AndroidJavaObject()
        {
        }

        public AndroidJavaObject(string className, params object[] args)
        {
            javaClass = JavaClassRegistry.Find(className);
            javaInstance = JavaBridge.Construct(javaClass, args);
        }

        internal static AndroidJavaObject Wrap(object javaInstance)
        {
            if (javaInstance == null)
            {
                return null;
            }
            AndroidJavaObject wrapped = new AndroidJavaObject();
            wrapped.javaClass = javaInstance.GetType();
            wrapped.javaInstance = javaInstance;
            return wrapped;
        }

        public void Call(string methodName, params object[] args)
        {
            JavaBridge.Invoke(javaClass, javaInstance, methodName, args);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return JavaBridge.ConvertResult<ReturnType>(JavaBridge.Invoke(javaClass, javaInstance, methodName, args));
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return JavaBridge.ConvertResult<ReturnType>(JavaBridge.Invoke(javaClass, null, methodName, args));
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return JavaBridge.ConvertResult<FieldType>(JavaBridge.GetStatic(javaClass, fieldName));
        }

        /// <summary>
        /// Does nothing here, while Unity's AndroidJavaObject.Dispose releases its reference to the
        /// Java object.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
