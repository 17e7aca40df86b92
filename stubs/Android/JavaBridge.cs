// Stand-in for the JNI calls behind Unity's Android bridge: finds and invokes stand-in Java members by name and passes values through.
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace AndroidStandIns
{
    internal static class JavaBridge
    {
        public static object Construct(Type javaClass, object[] args)
        {
            object[] javaArgs = ToJava(args);
            foreach (ConstructorInfo constructor in javaClass.GetConstructors())
            {
                if (Fits(constructor.GetParameters(), javaArgs))
                {
                    try
                    {
                        return constructor.Invoke(javaArgs);
                    }
                    catch (TargetInvocationException e)
                    {
                        ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                }
            }
            throw new MissingMethodException("java.lang.NoSuchMethodError: no constructor of " + javaClass.Name + " for " + args.Length + " arguments");
        }

        // target null: static method of javaClass; else instance method of target.
        public static object Invoke(Type javaClass, object target, string methodName, object[] args)
        {
            BindingFlags flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
            object[] javaArgs = ToJava(args);
            foreach (MethodInfo method in javaClass.GetMethods(flags))
            {
                if (method.Name != methodName)
                {
                    continue;
                }
                if (Fits(method.GetParameters(), javaArgs))
                {
                    return InvokeMethod(method, target, javaArgs);
                }
            }
            // A method that is not found throws MissingMethodException here, whereas Unity throws
            // an AndroidJavaException for the Java NoSuchMethodError.
            throw new MissingMethodException("java.lang.NoSuchMethodError: " + (target == null ? "static " : "") + javaClass.Name + "." + methodName + " for " + args.Length + " arguments");
        }

        public static object GetStatic(Type javaClass, string fieldName)
        {
            FieldInfo field = javaClass.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);
            if (field != null)
            {
                return field.GetValue(null);
            }
            // A missing field throws MissingFieldException here, whereas Unity throws an
            // AndroidJavaException for the Java NoSuchFieldError.
            throw new MissingFieldException("java.lang.NoSuchFieldError: " + javaClass.Name + "." + fieldName);
        }

        public static MethodInfo FindProxyMethod(Type proxyType, string methodName, int argCount)
        {
            for (Type type = proxyType; type != null; type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == methodName && method.GetParameters().Length == argCount)
                    {
                        return method;
                    }
                }
            }
            return null;
        }

        public static object InvokeMethod(MethodInfo method, object target, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                return null;
            }
        }

        public static T ConvertResult<T>(object result)
        {
            if (result == null)
            {
                return default(T);
            }
            if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)))
            {
                return (T)(object)AndroidJavaObject.Wrap(result);
            }
            return (T)result;
        }

        // What the Java side receives: the stand-in object behind an AndroidJavaObject; proxies, strings and primitives as they are.
        private static object[] ToJava(object[] args)
        {
            if (args == null)
            {
                return new object[0];
            }
            object[] javaArgs = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                AndroidJavaObject javaObject = args[i] as AndroidJavaObject;
                javaArgs[i] = javaObject != null ? javaObject.javaInstance : args[i];
            }
            return javaArgs;
        }

        // Whether the arguments are of the parameter types (null fitting any reference type).
        private static bool Fits(ParameterInfo[] parameters, object[] args)
        {
            if (parameters.Length != args.Length)
            {
                return false;
            }
            for (int i = 0; i < args.Length; i++)
            {
                Type type = parameters[i].ParameterType;
                if (args[i] == null ? type.IsValueType : !type.IsInstanceOfType(args[i]))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
