// Stand-in for the Unity engine: which fields the engine serializes, and copying them (Instantiate) or filling them (scene load).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

#pragma warning disable SYSLIB0050 // the [NonSerialized] and [Serializable] flags are what the engine reads

namespace UnityEngine
{
    /// <summary>
    /// Decides which fields count as serialized and uses that choice in two ways. CopyComponent
    /// copies a component's enabled flag, then walks its serialized fields, recursing through
    /// arrays, lists and serializable objects up to MaxDepth. Along the way it swaps any Object
    /// found as a key in the map for its clone. FillNulls fills a script's null serialized fields
    /// with empty strings, arrays or lists or with new serializable objects, and leaves engine
    /// types alone.
    /// </summary>
    internal static class Serialization
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        /// <summary>
        /// Nested values past this depth come out null here, or empty when the source was null,
        /// while Unity's own serializer goes to ten levels of nesting.
        /// </summary>
        private const int MaxDepth = 7;

        private static readonly Assembly s_engine = typeof(Object).Assembly;

        /// <summary>A type of this engine stand-in (not of the other stand-ins built into the same assembly).</summary>
        private static bool IsEngineType(Type type)
        {
            string strNs = type.Namespace ?? string.Empty;
            return type.Assembly == s_engine && (strNs == "UnityEngine" || strNs.StartsWith("UnityEngine.", StringComparison.Ordinal))
                && !strNs.StartsWith("UnityEngine.UI.Extensions", StringComparison.Ordinal);
        }

        /// <summary>
        /// The engine's own components keep all their fields but those marked [NonSerialized]; a script's
        /// field is serialized when public or [SerializeField], not readonly, and of a type the engine can store.
        /// </summary>
        internal static bool IsSerialized(FieldInfo f)
        {
            if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType))
            {
                return false;
            }
            if (IsEngineType(f.DeclaringType))
            {
                return true;
            }
            return (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsStorable(f.FieldType, true);
        }

        private static bool IsStorable(Type type, bool bAllowCollection)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (bAllowCollection && type.IsArray && type.GetArrayRank() == 1)
            {
                return IsStorable(type.GetElementType(), false);
            }
            if (bAllowCollection && IsList(type))
            {
                return IsStorable(type.GetGenericArguments()[0], false);
            }
            if (IsEngineType(type) && (type.IsValueType || typeof(Events.UnityEventBase).IsAssignableFrom(type)))
            {
                return true;
            }
            if ((type.Namespace ?? string.Empty).StartsWith("System", StringComparison.Ordinal))
            {
                return false;
            }
            return !type.IsAbstract && !type.IsInterface && (type.Attributes & TypeAttributes.Serializable) != 0 && !type.IsArray
                && !typeof(IDictionary).IsAssignableFrom(type) && type != typeof(object);
        }

        private static bool IsList(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
        }

        /// <summary>The serialized fields of a component (its class chain below Component/Behaviour/MonoBehaviour) or of a serializable class.</summary>
        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (IsSerialized(f))
                    {
                        yield return f;
                    }
                }
            }
        }

        /// <summary>Copies the serialized state of one component onto its clone; references into the cloned tree go to the clones.</summary>
        internal static void CopyComponent(Component from, Component to, Dictionary<Object, Object> map)
        {
            Behaviour b = from as Behaviour;
            if (b != null)
            {
                ((Behaviour)to).m_bEnabled = b.m_bEnabled;
            }
            CopyFields(from, to, map, 0);
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map, int nDepth)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, nDepth));
            }
        }

        private static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int nDepth)
        {
            if (value == null)
            {
                return Empty(type, nDepth);
            }
            Object obj = value as Object;
            if ((object)obj != null)
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            Type vt = value.GetType();
            if (vt.IsPrimitive || vt.IsEnum || vt == typeof(string) || (vt.IsValueType && IsEngineType(vt)))
            {
                return value;
            }
            if (nDepth >= MaxDepth)
            {
                return null;
            }
            Array arr = value as Array;
            if (arr != null)
            {
                Type et = vt.GetElementType();
                Array copy = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++)
                {
                    copy.SetValue(CopyValue(arr.GetValue(i), et, map, nDepth + 1), i);
                }
                return copy;
            }
            if (IsList(vt))
            {
                Type et = vt.GetGenericArguments()[0];
                IList copy = (IList)Activator.CreateInstance(vt);
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, et, map, nDepth + 1));
                }
                return copy;
            }
            if (!IsStorable(vt, false) && !IsEngineType(vt))
            {
                return value;
            }
            object o = New(vt);
            CopyFields(value, o, map, nDepth + 1);
            return o;
        }

        /// <summary>What the engine stores for a null: an empty string, array or list, a new serializable object.</summary>
        private static object Empty(Type type, int nDepth)
        {
            if (type == typeof(string))
            {
                return string.Empty;
            }
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (IsList(type))
            {
                return Activator.CreateInstance(type);
            }
            if (nDepth < MaxDepth && !typeof(Object).IsAssignableFrom(type) && !type.IsValueType && IsStorable(type, false))
            {
                return New(type);
            }
            return null;
        }

        private static object New(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(type);
            }
        }

        /// <summary>As a scene load leaves them: null strings, arrays, lists and serializable objects of a script made empty.</summary>
        internal static void FillNulls(Component c)
        {
            if (IsEngineType(c.GetType()))
            {
                return;
            }
            foreach (FieldInfo f in Fields(c.GetType()))
            {
                if (f.GetValue(c) == null)
                {
                    f.SetValue(c, Empty(f.FieldType, 0));
                }
            }
        }
    }
}
