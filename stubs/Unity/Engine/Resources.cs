// Stand-in for UnityEngine's Resources (Unity engine, not available here).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    // Text assets are files under <app folder>/Resources/<path>.json|.txt|.bytes. There are no other
    // assets: any other asset is a blank placeholder named after the last path segment (the same
    // one for each load of a path). A placeholder prefab creates the children that Find asks for and
    // the components that GetComponent asks for, on itself and on its instances; children listed in
    // <path>.prefab are there from the start.
    public static class Resources
    {
        private static readonly string[] s_TextExtensions = { ".json", ".txt", ".bytes" };
        private static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        internal static void Reset()
        {
            s_Loaded.Clear();
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { isDone = true, progress = 1f };
        }

        private static Object Load(string path, Type type)
        {
            string key = type.FullName + "|" + path;
            Object cached;
            if (s_Loaded.TryGetValue(key, out cached) && cached != null)
            {
                return cached;
            }
            Object asset = null;
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                asset = LoadText(path);
            }
            if (asset == null && type != typeof(TextAsset))
            {
                asset = MakePlaceholder(path, type);
            }
            if (asset != null)
            {
                s_Loaded[key] = asset;
            }
            return asset;
        }

        private static TextAsset LoadText(string path)
        {
            foreach (string ext in s_TextExtensions)
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(file))
                {
                    TextAsset t = new TextAsset(File.ReadAllBytes(file));
                    t.name = Path.GetFileName(path);
                    return t;
                }
            }
            return null;
        }

        // A prefab's structure that the code reads by position (GetChild, childCount) ships as
        // <path>.prefab: one child path a line, made in that order; an empty file: no children.
        private static void AddShippedChildren(GameObject go, string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".prefab");
            if (File.Exists(file))
            {
                go.m_NoChildren = File.ReadAllText(file).Trim().Length == 0;
                foreach (string line in File.ReadAllLines(file))
                {
                    if (line.Trim().Length > 0)
                    {
                        go.transform.Find(line.Trim());
                    }
                }
            }
        }

        private static Object MakePlaceholder(string path, Type type)
        {
            string leaf = path;
            int slash = leaf.LastIndexOf('/');
            if (slash >= 0)
            {
                leaf = leaf.Substring(slash + 1);
            }
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                string key = typeof(GameObject).FullName + "|" + path;
                Object prefab;
                if (!s_Loaded.TryGetValue(key, out prefab) || prefab == null)
                {
                    GameObject go = new GameObject(leaf, true, true);
                    go.m_Placeholder = true;
                    AddShippedChildren(go, path);
                    prefab = go;
                    s_Loaded[key] = prefab;
                }
                if (typeof(Component).IsAssignableFrom(type))
                {
                    return ((GameObject)prefab).GetComponent(type);
                }
                return prefab;
            }
            if (type.IsAbstract || type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
            {
                return null;
            }
            Object asset = (Object)Activator.CreateInstance(type, true);
            asset.name = leaf;
            return asset;
        }
    }
}
