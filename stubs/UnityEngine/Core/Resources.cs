// Stand-in for UnityEngine.Resources and ScriptableObject (Unity engine): a ScriptableObject is
// read from Resources/<path>.json beside the program; a prefab is an asset GameObject carrying the
// component asked for (or the one named by the path's last part), filled like a scene object;
// art is a blank placeholder (a sprite of the size its import settings in Resources/<path>.json give,
// where they are there).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            instance.name = type.Name;
            var awake = EngineHost.FindMethod(type, "Awake");
            if (awake != null) EngineHost.Invoke(instance, awake);
            return instance;
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> Loaded = new Dictionary<string, Object>();

        internal static string Root
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(GameObject));
        }

        public static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            if (Loaded.TryGetValue(key, out var cached) && cached) return cached;

            Object asset;
            string file = Path.Combine(Root, path + ".json");
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (!File.Exists(file)) return null;
                asset = ScriptableObject.CreateInstance(type);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), asset);
            }
            else if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
            {
                string last = path.Split('/').Last();
                var componentType = type != typeof(GameObject) ? type : EngineHost.FindComponentType(last);
                var go = EngineHost.BuildPrefab(last, componentType);
                asset = type == typeof(GameObject) ? go : go.GetComponent(type);
            }
            else if (type == typeof(Sprite) && File.Exists(file))
            {
                var import = JsonUtility.FromJson<SpriteImport>(File.ReadAllText(file));
                asset = Sprite.Create(new Texture2D(import.width, import.height), new Rect(0f, 0f, import.width, import.height), new Vector2(0.5f, 0.5f), import.pixelsPerUnit);
            }
            else
            {
                asset = EngineHost.CreatePlaceholder(type);
            }
            asset.name = path.Split('/').Last();
            Loaded[key] = asset;
            return asset;
        }

        // A sprite's import settings, as its .meta file holds them: its size in pixels and its pixels per unit.
        [Serializable]
        private class SpriteImport
        {
            public int width = 100;
            public int height = 100;
            public float pixelsPerUnit = 100f;
        }

        internal static void Clear()
        {
            Loaded.Clear();
        }
    }
}
