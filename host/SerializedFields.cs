using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// What the engine does when it loads a scene or a prefab, for the fields that no one set by
/// hand: a serialized field (public, or [SerializeField]) of a game script is never left null.
/// A component or GameObject reference gets a blank child named after the field, carrying the
/// field's type; an asset (sprite, clip, material...) gets a blank placeholder named after the
/// field; strings come out empty, lists and [Serializable] classes as new objects (the arrays
/// the scripts index are set by hand). A field typed as its own class stays null: it is a link
/// the code sets.
/// </summary>
public static class SerializedFields
{
    private const BindingFlags FIELDS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    /// <summary>
    /// Fills every game script under these roots (scene objects and prefabs alike), then the
    /// scripts on the children it made.
    /// </summary>
    public static void Fill(IEnumerable<GameObject> roots)
    {
        Queue<MonoBehaviour> queue = new Queue<MonoBehaviour>();
        foreach (GameObject root in roots)
        {
            foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true))
            {
                queue.Enqueue(mb);
            }
        }
        while (queue.Count > 0)
        {
            MonoBehaviour mb = queue.Dequeue();
            if (mb != null && IsGameScript(mb.GetType()))
            {
                FillOne(mb, queue);
            }
        }
    }

    public static bool IsGameScript(Type type)
    {
        return type.Assembly == typeof(GameManager).Assembly;
    }

    private static void FillOne(MonoBehaviour owner, Queue<MonoBehaviour> queue)
    {
        for (Type t = owner.GetType(); t != null && IsGameScript(t); t = t.BaseType)
        {
            foreach (FieldInfo field in t.GetFields(FIELDS))
            {
                if (!IsSerialized(field))
                {
                    continue;
                }
                object value = field.GetValue(owner);
                Type type = field.FieldType;
                if (typeof(UnityEngine.Object).IsAssignableFrom(type))
                {
                    if ((value as UnityEngine.Object) == null)
                    {
                        UnityEngine.Object made = Make(owner, field.Name, type, queue);
                        if (made != null)
                        {
                            field.SetValue(owner, made);
                        }
                    }
                }
                else if (value == null)
                {
                    field.SetValue(owner, Empty(type));
                }
            }
        }
    }

    private static bool IsSerialized(FieldInfo field)
    {
        if (field.IsStatic || field.IsInitOnly || field.IsLiteral || field.IsNotSerialized)
        {
            return false;
        }
        if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
        {
            return false;
        }
        return IsSerializable(field.FieldType);
    }

    private static bool IsSerializable(Type type)
    {
        if (type.IsArray)
        {
            return type.GetArrayRank() == 1 && IsSerializableElement(type.GetElementType());
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            return IsSerializableElement(type.GetGenericArguments()[0]);
        }
        return IsSerializableElement(type);
    }

    private static bool IsSerializableElement(Type type)
    {
        if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(UnityEngine.Object).IsAssignableFrom(type))
        {
            return true;
        }
        if (type.IsArray || typeof(Delegate).IsAssignableFrom(type) || type.IsInterface || type.IsAbstract)
        {
            return false;
        }
        return type.IsSerializable && !type.IsGenericType;
    }

    /// <summary>
    /// The value Unity's loader gives a plain serialized field that the prefab left unset.
    /// </summary>
    private static object Empty(Type type)
    {
        if (type == typeof(string))
        {
            return string.Empty;
        }
        ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
        return ctor == null ? null : ctor.Invoke(null);
    }

    private static UnityEngine.Object Make(MonoBehaviour owner, string name, Type type, Queue<MonoBehaviour> queue)
    {
        if (type == typeof(GameObject))
        {
            return SceneBuilder.Child(owner.transform, name);
        }
        if (typeof(Component).IsAssignableFrom(type))
        {
            if (type.IsAssignableFrom(owner.GetType()))
            {
                return null;
            }
            GameObject go = SceneBuilder.Child(owner.transform, name);
            Component comp = type == typeof(Transform) ? go.transform : SceneBuilder.Add(go, type);
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                queue.Enqueue(mb);
            }
            return comp;
        }
        return Placeholders.Asset(name, type);
    }

    public static void Set(object owner, string fieldName, object value)
    {
        Field(owner.GetType(), fieldName).SetValue(owner, value);
    }

    public static Type FieldType(object owner, string fieldName)
    {
        return Field(owner.GetType(), fieldName).FieldType;
    }

    public static object Get(object owner, string fieldName)
    {
        return Field(owner.GetType(), fieldName).GetValue(owner);
    }

    private static FieldInfo Field(Type type, string fieldName)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            FieldInfo field = t.GetField(fieldName, FIELDS);
            if (field != null)
            {
                return field;
            }
        }
        throw new MissingFieldException(type.Name, fieldName);
    }
}
