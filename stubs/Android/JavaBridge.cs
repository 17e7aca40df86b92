// Stand-in for the JNI calls behind Unity's Android bridge: finds and invokes stand-in Java members by name and converts values.
using System;
using System.Globalization;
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
                object[] converted = Match(constructor.GetParameters(), javaArgs);
                if (converted != null)
                {
                    try
                    {
                        return constructor.Invoke(converted);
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
                object[] converted = Match(method.GetParameters(), javaArgs);
                if (converted != null)
                {
                    return InvokeMethod(method, target, converted);
                }
            }
            throw new MissingMethodException("java.lang.NoSuchMethodError: " + (target == null ? "static " : "") + javaClass.Name + "." + methodName + " for " + args.Length + " arguments");
        }

        public static object GetStatic(Type javaClass, string fieldName)
        {
            FieldInfo field = javaClass.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);
            if (field != null)
            {
                return field.GetValue(null);
            }
            PropertyInfo property = javaClass.GetProperty(fieldName, BindingFlags.Public | BindingFlags.Static);
            if (property != null)
            {
                return property.GetValue(null);
            }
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
            if (result is T)
            {
                return (T)result;
            }
            return (T)Convert.ChangeType(result, typeof(T), CultureInfo.InvariantCulture);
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

        // The arguments converted to the parameter types, or null when they don't fit.
        private static object[] Match(ParameterInfo[] parameters, object[] args)
        {
            if (parameters.Length != args.Length)
            {
                return null;
            }
            object[] converted = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                Type type = parameters[i].ParameterType;
                object arg = args[i];
                if (arg == null)
                {
                    if (type.IsValueType)
                    {
                        return null;
                    }
                }
                else if (!type.IsInstanceOfType(arg))
                {
                    if (!type.IsPrimitive || !arg.GetType().IsPrimitive)
                    {
                        return null;
                    }
                    arg = Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
                }
                converted[i] = arg;
            }
            return converted;
        }
    }
}
