// Stand-in for Unity's Resources: finds files under src/Resources (copied beside the program) by
// the path without extension.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        internal static string Root { get { return Path.Combine(AppContext.BaseDirectory, "src", "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type type)
        {
            string file = Path.Combine(Root, path);
            foreach (string ext in new[] { ".txt", ".csv", ".bytes" })
                if (File.Exists(file + ext) && type.IsAssignableFrom(typeof(TextAsset)))
                    return new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file + ext));
            if (File.Exists(file + ".json"))
            {
                if (typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(ScriptableObject))
                {
                    var so = ScriptableObject.CreateInstance(type);
                    so.name = Path.GetFileName(path);
                    Views.SetMembers(so, JObject.Parse(File.ReadAllText(file + ".json")), null);
                    return so;
                }
                Object prefab;
                if (!loaded.TryGetValue(path, out prefab) || !prefab)
                    loaded[path] = prefab = Views.BuildPrefab(JObject.Parse(File.ReadAllText(file + ".json")));
                if (type.IsInstanceOfType(prefab)) return prefab;
                if (typeof(Component).IsAssignableFrom(type)) return ((GameObject)prefab).GetComponent(type);
                return null;
            }
            // Art is missing: an art type, or an untyped path under Texture/, gives a blank placeholder.
            if (type == typeof(Object) && path.StartsWith("Texture/")) type = typeof(Texture2D);
            if (Views.IsArt(type))
            {
                var art = (Object)Activator.CreateInstance(type, true);
                art.name = Path.GetFileName(path);
                return art;
            }
            return null;
        }
    }
}
