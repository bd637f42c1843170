// Stand-in for the game engine (UnityEngine): the host's hooks and the frame loop (messages, coroutines, Invoke, Destroy)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        class Inv { public MonoBehaviour owner; public string name; public double at; }

        static readonly List<GameObject> all = new List<GameObject>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Inv> invokes = new List<Inv>();
        static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
        static readonly List<KeyValuePair<string, AsyncOperation>> loads = new List<KeyValuePair<string, AsyncOperation>>();
        internal static bool inFrame, quiet;

        public static event Action OnFrame;

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }
        public static void RegisterPrefab(string resourcePath, GameObject prefab) { prefabs[resourcePath] = prefab; }
        internal static GameObject FindPrefab(string path) { GameObject g; return prefabs.TryGetValue(path, out g) ? g : null; }

        /// <summary>
        /// The asset mark keeps it out of LiveObjects, so the frame loop and SendToAll never reach
        /// it.
        /// </summary>
        public static GameObject CreatePrefab(string name)
        {
            var g = new GameObject(name);
            g.asset = true;
            return g;
        }

        // The mouse messages go with the left button only, as in the engine.
        public static void SendMouse(GameObject target, string message, Vector3 screenPos, int button = 0)
        {
            Input.mousePosition = screenPos;
            Input.SetButton(button, message != "OnMouseUp");
            if (button == 0) target.SendMessage(message, SendMessageOptions.DontRequireReceiver);
        }

        // For the SDK stand-ins: runs the action on the next frame, as their answers come back later.
        internal static void NextFrame(Action action)
        {
            // Called from an OnFrame handler, the action still waits for the following frame,
            // because the event's invocation list is fixed when the event is raised.
            Action once = null;
            once = () =>
            {
                OnFrame -= once;
                action();
            };
            OnFrame += once;
        }

        // What the device tells every live component, e.g. ("OnApplicationPause", true) when the app goes to the background.
        public static void SendToAll(string message, object value)
        {
            foreach (var g in LiveObjects().ToArray()) if (!g.destroyed) g.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// Frames advance only when this is called, unlike Unity's own loop; each frame runs Start,
        /// Update, due Invokes, coroutines, LateUpdate, OnFrame handlers, end-of-frame coroutines,
        /// due destroys and queued scene loads, in that order.
        /// </summary>
        public static void Step(int frames = 1)
        {
            for (int f = 0; f < frames; f++)
            {
                inFrame = true;
                try { Frame(); }
                finally { inFrame = false; }
            }
        }

        static void Frame()
        {
            Time.Advance();
            var comps = LiveObjects().SelectMany(g => g.components).OfType<Behaviour>().ToArray();
            foreach (var c in comps)
                if (!c.started && c.awoken && !c.destroyed && c.isActiveAndEnabled) { c.started = true; Send(c, "Start"); }
            foreach (var c in comps)
                if (c.started && !c.destroyed && c.isActiveAndEnabled) Send(c, "Update");
            RunInvokes();
            RunRoutines(false);
            foreach (var c in comps)
                if (c.started && !c.destroyed && c.isActiveAndEnabled) Send(c, "LateUpdate");
            OnFrame?.Invoke();
            RunRoutines(true);
            // Destroy takes effect here, after the end-of-frame coroutines, so those still see
            // objects destroyed this frame; Unity destroys them before rendering, ahead of
            // WaitForEndOfFrame.
            foreach (var d in destroys.Where(d => d.Value <= Time.clock + 1e-6).ToArray())
            {
                destroys.Remove(d);
                DestroyNow(d.Key);
            }
            foreach (var l in loads.ToArray())
            {
                if (!l.Value.allow) { l.Value.progress = 0.9f; continue; }
                loads.Remove(l);
                LoadNow(l.Key);
                l.Value.Finish();
            }
            Input.EndFrame();
        }

        // ---- objects ----
        internal static void Register(GameObject g) { all.Add(g); }
        internal static GameObject[] LiveObjects() { return all.Where(g => !g.destroyed && !g.IsAsset).ToArray(); }

        internal static void Wake(Component c)
        {
            if (c.awoken || c.destroyed) return;
            c.awoken = true;
            Send(c, "Awake");
            if (c is Behaviour b && b.enabledRaw && !c.destroyed && c.go.activeInHierarchy) Send(c, "OnEnable");
        }

        internal static void ActiveChanged(GameObject g, bool was)
        {
            if (quiet) return;
            bool now = g.activeInHierarchy;
            if (!was && now) Activate(g);
            else if (was && !now) Deactivate(g);
        }

        static void Activate(GameObject g)
        {
            foreach (var c in g.components.ToArray())
            {
                if (c.destroyed || !g.activeInHierarchy) continue;
                if (!c.awoken) Wake(c);
                else if (c is Behaviour b && b.enabledRaw) Send(c, "OnEnable");
            }
            foreach (var ch in g.transform.children.ToArray())
                if (ch.gameObject.activeSelf && ch.gameObject.activeInHierarchy) Activate(ch.gameObject);
        }

        static void Deactivate(GameObject g)
        {
            foreach (var c in g.components.ToArray())
            {
                if (c.awoken && !c.destroyed && c is Behaviour b && b.enabledRaw) Send(c, "OnDisable");
                if (c is MonoBehaviour m) StopRoutines(m, null);
            }
            foreach (var ch in g.transform.children.ToArray())
                if (ch.gameObject.activeSelf) Deactivate(ch.gameObject);
        }

        internal static void QueueDestroy(Object o, float t) { destroys.Add(new KeyValuePair<Object, double>(o, Time.clock + t)); }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                if (g.activeInHierarchy) Deactivate(g);
                Kill(g);
                if (g.transform._parent != null) g.transform._parent.children.Remove(g.transform);
                g.transform._parent = null;
            }
            else if (o is Component c && !(o is Transform))
            {
                if (c is Behaviour b && b.enabledRaw && c.awoken && c.go.activeInHierarchy) Send(c, "OnDisable");
                if (c.awoken) Send(c, "OnDestroy");
                Forget(c);
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else if (!(o is Component)) o.destroyed = true;
        }

        static void Kill(GameObject g)
        {
            foreach (var ch in g.transform.children.ToArray()) Kill(ch.gameObject);
            foreach (var c in g.components.ToArray())
            {
                if (c.awoken) Send(c, "OnDestroy");
                Forget(c);
                c.destroyed = true;
            }
            g.destroyed = true;
            all.Remove(g);
        }

        static void Forget(Component c)
        {
            if (!(c is MonoBehaviour m)) return;
            StopRoutines(m, null);
            invokes.RemoveAll(i => i.owner == (object)m);
        }

        // ---- messages ----
        static MethodInfo[] Methods(Type type, string name)
        {
            var key = (type, name);
            MethodInfo[] ms;
            if (methods.TryGetValue(key, out ms)) return ms;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
                list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition));
            ms = list.ToArray();
            methods[key] = ms;
            return ms;
        }

        internal static void Send(Component c, string name) { SendWith(c, name, null); }

        // Calls c's method of that name (with value when it takes one); a returned IEnumerator runs as a coroutine.
        internal static bool SendWith(Component c, string name, object value)
        {
            var ms = Methods(c.GetType(), name);
            if (ms.Length == 0) return false;
            object r = Invoke(c, ms, value);
            if (r is IEnumerator e && c is MonoBehaviour m) StartRoutine(m, e, null);
            return true;
        }

        internal static object Call(Component c, string name, object value, bool log)
        {
            var ms = Methods(c.GetType(), name);
            if (ms.Length == 0) { if (log) Debug.LogError("Method " + name + " not found on " + c.GetType().Name); return null; }
            return Invoke(c, ms, value);
        }

        static object Invoke(Component c, MethodInfo[] ms, object value)
        {
            MethodInfo m = ms.FirstOrDefault(x => x.GetParameters().Length == (value == null ? 0 : 1)) ?? ms[0];
            object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
            try { return m.Invoke(c, args); }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); return null; }
        }

        // ---- coroutines ----
        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator e, string methodName)
        {
            if (e == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = e, methodName = methodName };
            co.stack.Push(e);
            routines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopRoutines(MonoBehaviour owner, object which)
        {
            foreach (var co in routines.ToArray())
            {
                if (co.owner != (object)owner) continue;
                if (which == null || which == (object)co || which == co.routine || (which is string s && s == co.methodName))
                {
                    co.done = true;
                    routines.Remove(co);
                }
            }
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0)
                {
                    co.done = true;
                    routines.Remove(co);
                    foreach (var waiter in routines.Where(r => r.wait == (object)co).ToArray()) Advance(waiter);
                    return;
                }
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); co.done = true; routines.Remove(co); return; }
                if (co.done) return;
                if (!more) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = y;
                co.waitFrame = Time.frameCount;
                if (y is WaitForSeconds w) co.wait = Time.clock + w.seconds;
                return;
            }
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (var co in routines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed) { co.done = true; routines.Remove(co); continue; }
                object w = co.wait;
                bool ready;
                if (w is WaitForEndOfFrame) ready = endOfFrame;
                else if (endOfFrame) ready = false;
                else if (w is double until) ready = Time.clock + 1e-6 >= until && co.waitFrame < Time.frameCount;
                else if (w is Coroutine other) ready = other.done;
                else if (w is AsyncOperation op) ready = op.isDone;
                else ready = co.waitFrame < Time.frameCount;
                if (ready) Advance(co);
            }
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour owner, string name, float time)
        {
            invokes.Add(new Inv { owner = owner, name = name, at = Time.clock + time });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string name)
        {
            invokes.RemoveAll(i => i.owner == (object)owner && i.name == name);
        }

        static void RunInvokes()
        {
            foreach (var i in invokes.Where(i => i.at <= Time.clock + 1e-6).OrderBy(i => i.at).ToArray())
            {
                if (!invokes.Remove(i)) continue;
                if (!i.owner.destroyed) Call(i.owner, i.name, null, true);
            }
        }

        // ---- scenes ----
        internal static void LoadScene(string name)
        {
            // Between Step calls the scene loads at once; during a frame it waits until the
            // frame's end. Unity loads it in the next frame.
            if (inFrame) loads.Add(new KeyValuePair<string, AsyncOperation>(name, new AsyncOperation()));
            else LoadNow(name);
        }

        internal static AsyncOperation LoadSceneAsync(string name)
        {
            var op = new AsyncOperation();
            loads.Add(new KeyValuePair<string, AsyncOperation>(name, op));
            return op;
        }

        static void LoadNow(string name)
        {
            foreach (var g in LiveObjects())
                if (!g.destroyed && g.transform.parent == null && !g.keep) DestroyNow(g);
            Action build;
            // An unknown scene only warns, after the old roots are already destroyed, and still
            // becomes the active scene; Unity logs an error and leaves the current scene in place.
            if (!scenes.TryGetValue(name, out build)) Debug.LogWarning("Scene '" + name + "' has no builder registered");
            SceneManager.SetActive(name);
            build?.Invoke();
        }
    }
}
