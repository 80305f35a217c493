// Stand-in for the Unity engine's Java bridge: marks a C# class as the stand-in of a Java class.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Put on a C# class to make it the stand-in of the Java class of that name: AndroidJavaClass(name)
    /// calls its public static methods (CallStatic, by method name and argument count) and reads its
    /// public static fields or properties (GetStatic). An instance that such a call returns is wrapped
    /// in an AndroidJavaObject whose Call reaches the instance's public methods the same way.
    /// Several classes may carry the same Java name; their members are searched in turn.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class JavaClassAttribute : Attribute
    {
        public JavaClassAttribute(string javaClassName)
        {
            JavaClassName = javaClassName;
        }

        public string JavaClassName { get; private set; }
    }
}
