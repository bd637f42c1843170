// Stand-in for the game engine (UnityEngine): copying objects for Instantiate (serialized fields, remapped references)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static GameObject CloneGameObject(GameObject src, Transform parent, bool worldStays, Tuple<Vector3, Quaternion> pose)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Shell(src, map);
            copy.asset = true;          // no messages while being built
            copy.name = src.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, c.GetType(), map, 0);
            if (pose != null)
            {
                copy.transform.lpos = pose.Item1;
                copy.transform.lrot = pose.Item2;
            }
            copy.asset = false;
            EngineHost.quiet = true;
            try { if (parent != null) copy.transform.SetParent(parent, worldStays || pose != null); }
            finally { EngineHost.quiet = false; }
            EngineHost.ActiveChanged(copy, false);
            return copy;
        }

        // The object tree with fresh components, not yet filled in.
        static GameObject Shell(GameObject src, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name);
            map[src] = g;
            g.tag = src.tag;
            if (!src.activeSelf) g.SetActive(false);
            var st = (RectTransform)src.transform;
            var t = (RectTransform)g.transform;
            map[st] = t;
            t.lpos = st.lpos; t.lrot = st.lrot; t.lscale = st.lscale;
            t.sizeDelta = st.sizeDelta; t.pivot = st.pivot; t.anchorMin = st.anchorMin; t.anchorMax = st.anchorMax;
            foreach (var c in src.components.Skip(1))
            {
                if (c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g;
                g.components.Add(n);
                map[c] = n;
            }
            foreach (var ch in src.transform.children)
            {
                var cg = Shell(ch.gameObject, map);
                cg.transform._parent = t;
                t.children.Add(cg.transform);
            }
            return g;
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static readonly object Skip = new object();

        // Engine types (this assembly) copy every field; the game's own types only their serialized fields
        // (the rest keep the values their constructor gave).
        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map, int depth)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool all = t.Assembly == engine;
                foreach (var f in t.GetFields(Fields))
                {
                    if (!all && !Serialized(f)) continue;
                    object v = Copy(f.GetValue(from), map, depth + 1, all);
                    if (v != Skip) f.SetValue(to, v);
                }
            }
        }

        static object Copy(object v, Dictionary<object, object> map, int depth, bool engineOwned)
        {
            // A null field of a [Serializable] class stays null in the copy; Unity's serializer
            // has no null for such fields and gives a new instance.
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            object mapped;
            if (v is Object o) return map.TryGetValue(o, out mapped) ? mapped : v;
            if (depth > 10) return engineOwned ? v : Skip;
            if (v is Delegate d)
            {
                var parts = d.GetInvocationList().Select(x => x.Target is Object ot && map.TryGetValue(ot, out mapped)
                    ? Delegate.CreateDelegate(x.GetType(), mapped, x.Method) : x).ToArray();
                return Delegate.Combine(parts);
            }
            Type type = v.GetType();
            if (v is Array a)
            {
                var na = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object e = Copy(a.GetValue(i), map, depth + 1, engineOwned);
                    if (e == Skip) return Skip;
                    na.SetValue(e, i);
                }
                return na;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(type);
                foreach (var e in (IList)v)
                {
                    object c = Copy(e, map, depth + 1, engineOwned);
                    if (c == Skip) return Skip;
                    nl.Add(c);
                }
                return nl;
            }
            if (type.IsValueType && (type.Assembly == engine || type.Namespace == "System")) return v;
            bool custom = type.IsDefined(typeof(SerializableAttribute), false) && !(type.Namespace ?? "").StartsWith("System");
            if (!custom && !(engineOwned && type.Assembly == engine)) return engineOwned ? v : Skip;
            // The copy keeps the value's runtime type; Unity's serializer builds the field's
            // declared type, so a subclass instance is cut down there.
            object n = type.IsValueType ? Activator.CreateInstance(type) : Activator.CreateInstance(type, true);
            CopyFields(v, n, type, map, depth);
            return n;
        }
    }
}
