// Stand-in for the game engine (UnityEngine): Resources, loading bundled files, registered prefabs and blank art
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Tries host-registered prefabs first, then .txt, .bytes or .json files beside the program; a
    /// missing asset of a concrete non-text, non-component type gets a blank from its shortest
    /// constructor (int arguments 4), where Unity returns null.
    /// </summary>
    public static class Resources
    {
        static readonly string[] extensions = { ".txt", ".bytes", ".json" };

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type type)
        {
            GameObject prefab = EngineHost.FindPrefab(path);
            if (prefab != null && type.IsAssignableFrom(typeof(GameObject))) return prefab;
            if (prefab != null && typeof(Component).IsAssignableFrom(type)) return prefab.GetComponent(type);
            if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject)) return null;
            string file = extensions.Select(e => Path.Combine(AppContext.BaseDirectory, "Resources", path + e)).FirstOrDefault(File.Exists);
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (file == null) return null;
                var so = ScriptableObject.CreateInstance(type);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
                so.name = Path.GetFileName(path);
                return so;
            }
            if (file != null && type.IsAssignableFrom(typeof(TextAsset)))
                return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            if (type == typeof(Object) || type == typeof(TextAsset) || type.IsAbstract) return null;
            return Blank(type, Path.GetFileName(path));
        }

        // A blank placeholder for missing art (sprites, textures, ...).
        static Object Blank(Type type, string name)
        {
            ConstructorInfo ctor = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .OrderBy(c => c.GetParameters().Length).FirstOrDefault();
            if (ctor == null) return null;
            object[] args = ctor.GetParameters().Select(p => p.ParameterType == typeof(int) ? 4
                : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
            var o = (Object)ctor.Invoke(args);
            o.name = name;
            return o;
        }

    }
}
