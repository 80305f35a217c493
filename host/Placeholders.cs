using System;
using UnityEngine;

/// <summary>
/// Blank art named so that `show` can be read: the engine's placeholder for a path that no
/// Resources file holds.
/// </summary>
public static class Placeholders
{
    public static Sprite Sprite(string name)
    {
        return (Sprite)Asset(name, typeof(Sprite));
    }

    public static Sprite[] Sprites(params string[] names)
    {
        return Array.ConvertAll(names, Sprite);
    }

    public static Sprite[] Sprites(int count, Func<int, string> name)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
        {
            sprites[i] = Sprite(name(i));
        }
        return sprites;
    }

    public static UnityEngine.Object Asset(string name, Type type)
    {
        if (type == typeof(Material))
        {
            Material mat = new Material();
            mat.name = name;
            return mat;
        }
        return Resources.Load(name, type);
    }
}
