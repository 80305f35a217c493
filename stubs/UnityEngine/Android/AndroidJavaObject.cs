// Stand-in for the Unity engine: AndroidJavaObject / AndroidJavaClass, dispatching to the C# stand-ins of Java classes.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message)
        {
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        private static Dictionary<string, List<Type>> s_dicClasses;

        internal List<Type> m_listTypes;
        internal object m_instance;

        /// <summary>Wraps an instance returned by a stand-in (Call reaches its methods).</summary>
        internal AndroidJavaObject(object instance)
        {
            m_instance = instance;
            m_listTypes = new List<Type> { instance.GetType() };
        }

        public AndroidJavaObject(string className, params object[] args)
        {
            m_listTypes = FindClass(className);
            m_instance = Activator.CreateInstance(m_listTypes[0], args);
        }

        protected AndroidJavaObject(List<Type> listTypes)
        {
            m_listTypes = listTypes;
        }

        /// <summary>The stand-in classes of a Java class name ([JavaClass] on classes of any loaded assembly).</summary>
        internal static List<Type> FindClass(string strJavaName)
        {
            List<Type> list;
            if (s_dicClasses == null || !s_dicClasses.TryGetValue(strJavaName, out list))
            {
                s_dicClasses = new Dictionary<string, List<Type>>();
                foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try
                    {
                        types = asm.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = e.Types;
                    }
                    foreach (Type t in types)
                    {
                        if (t == null)
                        {
                            continue;
                        }
                        foreach (JavaClassAttribute attr in t.GetCustomAttributes(typeof(JavaClassAttribute), false))
                        {
                            if (!s_dicClasses.ContainsKey(attr.JavaClassName))
                            {
                                s_dicClasses[attr.JavaClassName] = new List<Type>();
                            }
                            s_dicClasses[attr.JavaClassName].Add(t);
                        }
                    }
                }
                if (!s_dicClasses.TryGetValue(strJavaName, out list))
                {
                    throw new AndroidJavaException("java.lang.ClassNotFoundException: " + strJavaName);
                }
            }
            return list;
        }

        protected object CallMember(object target, string strMethod, object[] args)
        {
            args = args ?? new object[0];
            BindingFlags flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
            foreach (Type type in m_listTypes)
            {
                foreach (MethodInfo mi in type.GetMethods(flags))
                {
                    if (mi.Name != strMethod || !Fits(mi.GetParameters(), args))
                    {
                        continue;
                    }
                    try
                    {
                        return mi.Invoke(target, args);
                    }
                    catch (TargetInvocationException e)
                    {
                        ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                }
            }
            throw new AndroidJavaException("java.lang.NoSuchMethodError: " + m_listTypes[0].Name + "." + strMethod + " with " + args.Length + " arguments");
        }

        /// <summary>
        /// An overload is picked here by argument count and each argument's runtime type, and a
        /// null argument fits any parameter; Unity instead builds a JNI signature from the
        /// arguments' types.
        /// </summary>
        private static bool Fits(ParameterInfo[] pars, object[] args)
        {
            if (pars.Length != args.Length)
            {
                return false;
            }
            for (int i = 0; i < pars.Length; i++)
            {
                if (args[i] != null && !pars[i].ParameterType.IsInstanceOfType(args[i]))
                {
                    return false;
                }
            }
            return true;
        }

        protected static T Convert<T>(object value)
        {
            if (value == null)
            {
                return default(T);
            }
            if (value is T)
            {
                return (T)value;
            }
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(value);
            }
            return (T)System.Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }

        public void Call(string methodName, params object[] args)
        {
            CallMember(m_instance, methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Convert<T>(CallMember(m_instance, methodName, args));
        }

        public void CallStatic(string methodName, params object[] args)
        {
            CallMember(null, methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Convert<T>(CallMember(null, methodName, args));
        }

        /// <summary>A public static field or property of the stand-in class.</summary>
        public T GetStatic<T>(string fieldName)
        {
            // This stub also reads public static properties, where Unity reads only static fields
            // of the Java class.
            foreach (Type type in m_listTypes)
            {
                FieldInfo fi = type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);
                if (fi != null)
                {
                    return Convert<T>(fi.GetValue(null));
                }
                PropertyInfo pi = type.GetProperty(fieldName, BindingFlags.Public | BindingFlags.Static);
                if (pi != null)
                {
                    return Convert<T>(pi.GetValue(null));
                }
            }
            throw new AndroidJavaException("java.lang.NoSuchFieldError: " + m_listTypes[0].Name + "." + fieldName);
        }

        /// <summary>
        /// Releases nothing in this stub; Unity's Dispose frees the reference it holds to the Java
        /// object.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(FindClass(className))
        {
        }
    }
}
