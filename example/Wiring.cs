using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// What the engine's editor would have stored in scenes and prefabs: objects with their serialized
// fields set. Every empty field of an engine type gets an object of its own (a child carrying that
// component, a blank piece of art); a field whose name says "prefab" gets a prefab asset.
public static class Wiring
{
    // Extra components a field's object must carry beyond its declared type, by "Owner.field",
    // or that go with a component wherever it is, by type name.
    public static readonly Dictionary<string, Type[]> Extra = new Dictionary<string, Type[]>();
    // Children that code finds by path, under an object of a type (by type name) or of a field ("Owner.field").
    public static readonly Dictionary<string, string[]> Children = new Dictionary<string, string[]>();
    // What the editor wires by hand (a toggle's or button's handler), by component type name.
    public static readonly Dictionary<string, Action<Component>> Hooks = new Dictionary<string, Action<Component>>();
    // GameObject fields that point at another object of the scene, by "Owner.field": that object's name.
    public static readonly Dictionary<string, string> Bind = new Dictionary<string, string>();
    // The scene's own objects: a field of a game type takes the one of the scene before a new one is made.
    static readonly List<Component> scope = new List<Component>();
    static readonly Dictionary<string, GameObject> sceneObjects = new Dictionary<string, GameObject>();

    public static GameObject Prefab(string name, params Type[] components)
    {
        var go = EngineHost.CreatePrefab(name);
        Compose(go, components, 0);
        return go;
    }

    // A scene's objects: built inactive with all their components, so that a field can point at
    // another of them and Awake sees its fields set, then switched on in order (but for a name
    // starting with '!', which stays off).
    public static GameObject[] Scene(params (string name, Type[] components)[] objects)
    {
        scope.Clear();
        sceneObjects.Clear();
        var built = new List<(GameObject, Type[])>();
        foreach (var (name, components) in objects)
        {
            var go = new GameObject(name.TrimStart('!'));
            sceneObjects[go.name] = go;
            go.SetActive(false);
            foreach (var t in components) scope.Add(go.AddComponent(t));
            built.Add((go, components));
        }
        foreach (var (go, components) in built) Compose(go, components, 0);
        scope.Clear();
        var result = new List<GameObject>();
        for (int i = 0; i < built.Count; i++)
        {
            built[i].Item1.SetActive(!objects[i].name.StartsWith("!"));
            result.Add(built[i].Item1);
        }
        return result.ToArray();
    }

    static void Compose(GameObject go, Type[] components, int depth, string field = null)
    {
        var added = new List<Component>();
        var types = new List<Type>(components);
        for (int i = 0; i < types.Count; i++)
            if (Extra.TryGetValue(types[i].Name, out var with)) types.AddRange(with);
        foreach (var t in types)
            added.Add(t == typeof(Transform) ? go.transform : go.GetComponent(t) ?? go.AddComponent(t));
        if (field != null && Children.TryGetValue(field, out var own))
            foreach (var p in own) Child(go, p);
        foreach (var c in added)
        {
            if (Children.TryGetValue(c.GetType().Name, out var paths))
                foreach (var p in paths) Child(go, p);
            Fill(c, depth);
            if (Hooks.TryGetValue(c.GetType().Name, out var hook)) hook(c);
        }
    }

    // "a/b:Text,Image" makes the child a/b carrying those components; "!a" makes it off, as the
    // parts that code only ever switches on are built.
    public static GameObject Child(GameObject parent, string path)
    {
        var spec = path.Split(':');
        path = spec[0];
        Transform t = parent.transform;
        foreach (var part in path.TrimStart('!').Split('/'))
        {
            var found = t.Find(part);
            if (found == null)
            {
                var child = new GameObject(part);
                child.transform.SetParent(t, false);
                found = child.transform;
            }
            t = found;
        }
        if (path.StartsWith("!")) t.gameObject.SetActive(false);
        if (spec.Length > 1)
            foreach (var typeName in spec[1].Split(','))
                t.gameObject.AddComponent(Host.FindType(typeName));
        return t.gameObject;
    }

    static void Fill(Component c, int depth)
    {
        for (var type = c.GetType(); type != null && type.Assembly != typeof(MonoBehaviour).Assembly; type = type.BaseType)
        {
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                if (f.IsDefined(typeof(NonSerializedAttribute))) continue;
                var current = f.GetValue(c);
                if (current is UnityEngine.Object o ? o != null : current != null && !(current is IList l && l.Count == 0 && f.FieldType.IsArray)) continue;
                var v = Make(f.FieldType, f.Name, c, depth);
                if (v != null) f.SetValue(c, v);
            }
        }
    }

    static object Make(Type ft, string name, Component owner, int depth)
    {
        if (ft.IsArray)
        {
            var et = ft.GetElementType();
            if (!IsArt(et)) return null;
            var arr = Array.CreateInstance(et, 8);
            for (int i = 0; i < arr.Length; i++) arr.SetValue(Art(et), i);
            return arr;
        }
        if (IsArt(ft)) return Art(ft);
        bool isObject = ft == typeof(GameObject);
        if (!isObject && (!typeof(Component).IsAssignableFrom(ft) || ft.IsAbstract)) return null;
        if (depth > 3) return null;
        var inScene = scope.Find(c => ft.IsInstanceOfType(c));
        if (inScene != null) return inScene;
        string key = owner.GetType().Name + "." + name;
        if (Bind.TryGetValue(key, out var bound)) return sceneObjects[bound];
        Extra.TryGetValue(key, out var extra);
        var comps = new List<Type>();
        if (!isObject) comps.Add(ft);
        if (extra != null) comps.AddRange(extra);
        GameObject go;
        if (name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0)
        {
            go = EngineHost.CreatePrefab(name);
        }
        else
        {
            go = Child(owner.gameObject, name);
        }
        Compose(go, comps.ToArray(), depth + 1, key);
        return isObject ? (object)go : ft == typeof(Transform) ? go.transform : go.GetComponent(ft);
    }

    static bool IsArt(Type t)
    {
        return t == typeof(Sprite) || typeof(Texture).IsAssignableFrom(t) || t == typeof(Material) || t == typeof(Mesh);
    }

    static object Art(Type t)
    {
        if (t == typeof(Sprite)) return Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
        if (t == typeof(Material)) return new Material(Shader.Find("Sprites/Default"));
        if (t == typeof(Mesh)) return new Mesh();
        if (t == typeof(RenderTexture)) return new RenderTexture(4, 4, 0);
        return new Texture2D(4, 4);
    }
}
