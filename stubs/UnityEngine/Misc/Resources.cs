// Stand-in for the Unity engine: Resources.Load from the "Resources" folder beside the running program.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_dicLoaded = new Dictionary<string, Object>();

        internal static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        /// <summary>A file Resources/path.* comes back as a TextAsset; art (Sprite, Texture2D, Font, AudioClip) that no file holds as a blank placeholder named after the path; anything else as null.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string strKey = systemTypeInstance.FullName + "|" + path;
            Object obj;
            if (s_dicLoaded.TryGetValue(strKey, out obj) && obj)
            {
                return obj;
            }
            obj = null;
            // The untyped Load asks for Object, which also matches here, so a file of any kind
            // comes back as raw bytes in a TextAsset, where Unity returns the asset as its own
            // type, such as a texture or prefab.
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                string strFile = FindFile(path);
                if (strFile != null)
                {
                    obj = new TextAsset(File.ReadAllBytes(strFile));
                    obj.name = Path.GetFileName(path);
                }
            }
            if ((object)obj == null)
            {
                obj = Placeholder(path, systemTypeInstance);
            }
            if ((object)obj != null)
            {
                s_dicLoaded[strKey] = obj;
            }
            return obj;
        }

        /// <summary>What Load(path) of the asset's type returns from now on (a prefab that the scene's asset bundles hold).</summary>
        internal static void Set(string path, Object asset)
        {
            s_dicLoaded[asset.GetType().FullName + "|" + path] = asset;
        }

        private static string FindFile(string path)
        {
            string strDir = Path.Combine(Folder, Path.GetDirectoryName(path) ?? string.Empty);
            if (!Directory.Exists(strDir))
            {
                return null;
            }
            string strName = Path.GetFileName(path);
            foreach (string strFile in Directory.GetFiles(strDir))
            {
                if (Path.GetFileNameWithoutExtension(strFile) == strName)
                {
                    return strFile;
                }
            }
            return null;
        }

        private static Object Placeholder(string path, Type type)
        {
            Object obj = NewPlaceholder(type);
            if ((object)obj != null)
            {
                obj.name = path;
                if (obj is Sprite)
                {
                    ((Sprite)obj).texture.name = path;
                }
            }
            return obj;
        }

        private static Object NewPlaceholder(Type type)
        {
            if (type == typeof(Sprite))
            {
                return Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
            }
            if (type == typeof(Texture2D) || type == typeof(Texture))
            {
                return new Texture2D(1, 1);
            }
            if (type == typeof(Font))
            {
                return new Font();
            }
            if (type == typeof(AudioClip))
            {
                return new AudioClip();
            }
            return null;
        }
    }
}
