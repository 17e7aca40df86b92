// Stand-in for UnityEngine.AndroidJavaProxy (Unity Android JNI bridge): the native stand-ins call its methods by name through Invoke.
using System.Reflection;
using AndroidStandIns;

namespace UnityEngine
{
    public class AndroidJavaProxy
    {
        private readonly string javaInterface;

        public AndroidJavaProxy(string javaInterface)
        {
            this.javaInterface = javaInterface;
        }

        // Calls the C# method of that name (any access), as the Java side calling the interface method would.
        // Java objects arrive as AndroidJavaObject, strings and primitives as they are.
        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            MethodInfo method = JavaBridge.FindProxyMethod(GetType(), methodName, args.Length);
            if (method == null)
            {
                throw new System.MissingMethodException("No such proxy method: " + javaInterface + "." + methodName);
            }
            ParameterInfo[] parameters = method.GetParameters();
            object[] csArgs = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                csArgs[i] = parameters[i].ParameterType == typeof(AndroidJavaObject) ? AndroidJavaObject.Wrap(args[i]) : args[i];
            }
            return AndroidJavaObject.Wrap(JavaBridge.InvokeMethod(method, this, csArgs));
        }
    }
}
