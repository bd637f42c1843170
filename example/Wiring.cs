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
    // Extra components a field's object must carry beyond its declared type, by "Owner.field".
    public static readonly Dictionary<string, Type[]> Extra = new Dictionary<string, Type[]>();
    // Children that code finds by path under an object of a type, by type name.
    public static readonly Dictionary<string, string[]> Children = new Dictionary<string, string[]>();

    public static GameObject Prefab(string name, params Type[] components)
    {
        var go = EngineHost.CreatePrefab(name);
        Compose(go, components, 0);
        return go;
    }

    // A live scene object: built inactive so that Awake sees its fields set, then switched on.
    public static GameObject SceneObject(string name, params Type[] components)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        Compose(go, components, 0);
        go.SetActive(true);
        return go;
    }

    static void Compose(GameObject go, Type[] components, int depth)
    {
        var added = new List<Component>();
        foreach (var t in components)
            added.Add(t == typeof(Transform) ? go.transform : go.GetComponent(t) ?? go.AddComponent(t));
        foreach (var c in added)
        {
            if (Children.TryGetValue(c.GetType().Name, out var paths))
                foreach (var p in paths) Child(go, p);
            Fill(c, depth);
        }
    }

    static GameObject Child(GameObject parent, string path)
    {
        Transform t = parent.transform;
        foreach (var part in path.Split('/'))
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
        Extra.TryGetValue(owner.GetType().Name + "." + name, out var extra);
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
        Compose(go, comps.ToArray(), depth + 1);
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
