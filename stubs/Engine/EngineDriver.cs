// Stand-in for the engine's player loop: the scene list, lifecycle messages, coroutines, Instantiate's copy, and the driver host/ and tests use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineDriver
    {
        public static SystemLanguage SystemLanguage { get; set; } = SystemLanguage.English;
        public static Resolution[] Resolutions { get; set; } = DefaultResolutions();
        public static string[] JoystickNames { get; set; } = new string[0];
        /// Called after a scene load is performed, with its name, so host/tests can build its objects. Reset clears it.
        public static Action<string> SceneLoaded;
        public static bool QuitRequested { get; internal set; }
        public static List<string> LoadedScenes { get; } = new List<string>();
        /// Other stand-ins clear their own static state here.
        internal static Action OnReset;

        /// Drops every object (without messages) and starts clean: scenes, time, input, prefs, resources, invokes, settings.
        public static void Reset(string persistentDataPath)
        {
            foreach (GameObject g in EngineLoop.objects) Kill(g);
            foreach (Object o in Resources.assets.Values) if (o is GameObject g) foreach (GameObject x in EngineLoop.Hierarchy(g)) Kill(x);
            foreach (Object o in Resources.blanks.Values) Kill((GameObject)o);
            EngineLoop.objects.Clear(); EngineLoop.pendingDestroy.Clear(); EngineLoop.routines.Clear();
            EngineLoop.invokes.Clear(); EngineLoop.dying.Clear();
            EngineLoop.frame = 0; EngineLoop.inFrame = false;
            Application.level = "";
            Application.persistent = persistentDataPath;
            Directory.CreateDirectory(persistentDataPath);
            Application.queued.Clear(); Application.endOfFrameLoads.Clear();
            Resources.assets.Clear(); Resources.blanks.Clear(); PlayerPrefs.values.Clear();
            Time.Reset(); Input.Reset();
            Random.rng = new System.Random(0);
            SystemLanguage = SystemLanguage.English; Resolutions = DefaultResolutions(); JoystickNames = new string[0];
            SceneLoaded = null; QuitRequested = false; LoadedScenes.Clear();
            OnReset?.Invoke();
        }

        static void Kill(GameObject g)
        {
            g.destroyed = true;
            foreach (Component c in g.comps) c.destroyed = true;
        }

        static Resolution[] DefaultResolutions()
        {
            // A fixed list stands in for the modes Unity reads from the display, so
            // Screen.currentResolution, which takes the largest pair here, always gives 1920x1080
            // until Resolutions is set.
            int[] sizes = { 800, 600, 1024, 768, 1280, 720, 1280, 800, 1366, 768, 1600, 900, 1920, 1080 };
            Resolution[] list = new Resolution[sizes.Length / 2];
            for (int i = 0; i < list.Length; i++) list[i] = new Resolution { width = sizes[2 * i], height = sizes[2 * i + 1] };
            return list;
        }

        /// Input edges; Time; due async loads; Start; FixedUpdate; Update; coroutines; Invokes; LateUpdate;
        /// end-of-frame coroutines; deferred destroys; LoadLevel asked for this frame.
        public static void Frame()
        {
            EngineLoop.frame++;
            EngineLoop.inFrame = true;
            try
            {
                Input.Advance();
                Time.Advance();
                Application.RunQueued();
                foreach (Behaviour b in EngineLoop.Behaviours())
                    if (b.Runnable && !b.started) { b.started = true; EngineLoop.Call(b, "Start", null, false); }
                // FixedUpdate runs exactly once per frame here, whereas Unity runs it zero, one or
                // several times per frame to keep a fixed timestep.
                EngineLoop.Each("FixedUpdate");
                EngineLoop.Each("Update");
                EngineLoop.RunRoutines(false);
                EngineLoop.RunInvokes();
                EngineLoop.Each("LateUpdate");
                EngineLoop.RunRoutines(true);
            }
            finally { EngineLoop.inFrame = false; }
            Object[] doomed = EngineLoop.pendingDestroy.ToArray();
            EngineLoop.pendingDestroy.Clear();
            foreach (Object o in doomed) EngineLoop.DestroyNow(o);
            string[] loads = Application.endOfFrameLoads.ToArray();
            Application.endOfFrameLoads.Clear();
            foreach (string name in loads) Application.PerformLoad(name, false);
        }

        public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

        /// Runs frames until cond() holds (checked before each frame); false if it still fails after maxFrames.
        public static bool RunUntil(Func<bool> cond, int maxFrames = 600)
        {
            for (int i = 0; i < maxFrames; i++) { if (cond()) return true; Frame(); }
            return cond();
        }

        public static void PressKey(KeyCode k) { Input.keys.pressed.Add(k); }
        public static void ReleaseKey(KeyCode k) { Input.keys.released.Add(k); }
        public static void PressMouse(int button) { Input.mouse.pressed.Add(button); }
        public static void ReleaseMouse(int button) { Input.mouse.released.Add(button); }
        public static void SetMousePosition(Vector3 p) { Input.mousePos = p; }
        public static void SetAxis(string name, float value) { Input.axes[name] = value; }

        /// Resources.Load(path) returns it; a GameObject given here leaves the scene and becomes an asset (a prefab).
        public static void RegisterResource(string path, Object asset)
        {
            Resources.assets[path] = asset;
            GameObject g = asset as GameObject;
            if (g is null || g.isAsset) return;
            g.tr.SetParentRaw(null);
            foreach (GameObject x in EngineLoop.Hierarchy(g)) { x.isAsset = true; EngineLoop.objects.Remove(x); }
            EngineLoop.Sync(g);
        }
    }

    /// The scene and the per-frame machinery behind EngineDriver.
    internal static class EngineLoop
    {
        internal sealed class Pending { internal MonoBehaviour owner; internal string method; internal double at; internal int frame; }

        internal static readonly List<GameObject> objects = new List<GameObject>();   // scene objects, creation order
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly HashSet<Object> dying = new HashSet<Object>(ReferenceEqualityComparer.Instance);
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Pending> invokes = new List<Pending>();
        internal static bool inFrame;
        internal static int frame;
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

        /// The object and its descendants, depth first.
        internal static List<GameObject> Hierarchy(GameObject g)
        {
            List<GameObject> list = new List<GameObject>();
            AddTree(g.tr, list);
            return list;
        }

        static void AddTree(Transform t, List<GameObject> list)
        {
            if (t.destroyed) return;
            list.Add(t.go);
            foreach (Transform c in t.children) AddTree(c, list);
        }

        /// Every Behaviour on an active scene object, at this moment.
        internal static List<Behaviour> Behaviours()
        {
            List<Behaviour> list = new List<Behaviour>();
            foreach (GameObject g in objects) if (g.Live) foreach (Component c in g.comps) if (c is Behaviour b) list.Add(b);
            return list;
        }

        internal static void Each(string message)
        {
            foreach (Behaviour b in Behaviours()) if (b.started && b.Runnable) Call(b, message, null, false);
        }

        /// Brings the scripts of the object and its children in line with their active state (Awake, OnEnable, OnDisable).
        internal static void Sync(GameObject g)
        {
            foreach (GameObject x in Hierarchy(g))
                foreach (Component c in x.comps.ToArray()) if (c is Behaviour b) Sync(b);
        }

        internal static void Sync(Behaviour b)
        {
            if (b.destroyed) return;
            bool goLive = b.go.Live;
            if (goLive && !b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake", null, false);
                if (b.destroyed) return;
                goLive = b.go.Live;
            }
            bool want = goLive && b.on && !b.doomed;
            if (want != b.live)
            {
                b.live = want;
                Call(b, want ? "OnEnable" : "OnDisable", null, false);
            }
            if (!b.go.Live) foreach (Coroutine c in routines) if (ReferenceEquals(c.owner, b)) c.done = true;
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed || !dying.Add(o)) return;
            try
            {
                if (o is GameObject g)
                {
                    List<GameObject> all = Hierarchy(g);
                    foreach (GameObject x in all)
                        foreach (Component c in x.comps.ToArray())
                            if (c is Behaviour b && b.live) { b.live = false; Call(b, "OnDisable", null, false); }
                    foreach (GameObject x in all)
                        foreach (Component c in x.comps.ToArray())
                            if (c is Behaviour b && b.awoken && !b.destroyed) Call(b, "OnDestroy", null, false);
                    g.tr.SetParentRaw(null);
                    foreach (GameObject x in all)
                    {
                        x.destroyed = true;
                        foreach (Component c in x.comps) c.destroyed = true;
                        objects.Remove(x);
                    }
                }
                else if (o is Component c)
                {
                    if (c is Behaviour b)
                    {
                        if (b.live) { b.live = false; Call(b, "OnDisable", null, false); }
                        if (b.awoken) Call(b, "OnDestroy", null, false);
                    }
                    c.destroyed = true;
                    c.go.comps.Remove(c);
                }
                else o.destroyed = true;   // an asset, e.g. a material instance
            }
            finally { dying.Remove(o); }
        }

        /// A message method by name on the script's own classes (private ones too), preferring the given parameter count.
        internal static MethodInfo FindMethod(Type t, string name, bool withArg)
        {
            MethodInfo best;
            if (methods.TryGetValue((t, name, withArg), out best)) return best;
            for (Type x = t; !(x is null) && x != typeof(MonoBehaviour) && x != typeof(Behaviour) && x != typeof(Component) && best is null; x = x.BaseType)
                foreach (MethodInfo m in x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    int n = m.GetParameters().Length;
                    if (n == (withArg ? 1 : 0)) { best = m; break; }
                    if (n <= 1 && best is null) best = m;
                }
            methods[(t, name, withArg)] = best;
            return best;
        }

        /// Calls the message if the script has it (an IEnumerator result starts a coroutine); exceptions are logged, as the engine does.
        internal static bool Call(Component c, string name, object arg, bool hasArg)
        {
            MethodInfo m = FindMethod(c.GetType(), name, hasArg);
            if (m is null) return false;
            try
            {
                object r = m.Invoke(c, m.GetParameters().Length == 1 ? new object[] { hasArg ? arg : null } : null);
                if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Report(c, name, e.InnerException); }
            catch (ArgumentException e) { Report(c, name, e); }
            return true;
        }

        static void Report(Component c, string where, Exception e)
        {
            Console.Out.WriteLine("Exception in " + c.GetType().Name + "." + where + ": " + e);
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (owner.destroyed || !owner.go.Live)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, routine = routine, method = method };
            routines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Report(co.owner, co.method ?? "coroutine", e); more = false; }
            if (!more) { co.done = true; return; }
            co.wait = co.routine.Current;
            co.frame = frame;
            if (co.wait is WaitForSeconds w) co.resumeAt = Time.now + w.seconds;
        }

        /// null, numbers and anything else resume next frame; WaitForEndOfFrame after LateUpdate.
        static bool Ready(Coroutine co, bool endOfFrame)
        {
            if (co.wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || frame <= co.frame) return false;
            if (co.wait is WaitForSeconds) return Time.now + 1e-5 >= co.resumeAt;
            if (co.wait is Coroutine sub) return sub.done;
            return true;
        }

        internal static void RunRoutines(bool endOfFrame)
        {
            foreach (Coroutine co in routines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.go.Live) co.done = true;
                else if (Ready(co, endOfFrame)) Step(co);
            }
            routines.RemoveAll(co => co.done);
        }

        internal static void RunInvokes()
        {
            foreach (Pending p in invokes.ToArray())
            {
                if (p.owner.destroyed) { invokes.Remove(p); continue; }
                if (frame <= p.frame || Time.now + 1e-5 < p.at) continue;
                invokes.Remove(p);
                Call(p.owner, p.method, null, false);
            }
        }
    }

    /// Instantiate's copy: new scripts get their serialized (public) fields, engine parts all fields;
    /// references into the copied hierarchy are pointed at the copies, arrays and lists are copied.
    internal static class Cloner
    {
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static GameObject CloneHierarchy(GameObject src, Vector3 position, Quaternion rotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<GameObject> made = new List<GameObject>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = Copy(src, null, map, made, pairs);
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
            foreach (var p in pairs) p.Value.Cloned();
            root.objName += "(Clone)";
            root.tr.position = position;
            root.tr.rotation = rotation;
            EngineLoop.objects.AddRange(made);
            EngineLoop.Sync(root);
            return root;
        }

        static GameObject Copy(GameObject s, Transform parent, Dictionary<Object, Object> map, List<GameObject> made,
            List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject g = new GameObject(s.objName, true);
            g.isAsset = false;
            g.act = s.act;
            g.layer = s.layer;
            g.tag = s.tag;
            g.tr.CopyLocal(s.tr);
            g.tr.SetParentRaw(parent);
            map[s] = g;
            map[s.tr] = g.tr;
            made.Add(g);
            foreach (Component c in s.comps)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g;
                g.comps.Add(n);
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform child in s.tr.children) if (!child.destroyed) Copy(child.go, g.tr, map, made, pairs);
            return g;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour fb) ((Behaviour)to).on = fb.on;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool all = t.Assembly == engine;
                // Of a script's own fields only public ones are copied, so private fields marked
                // SerializeField, which Unity's Instantiate copies, keep the values the new
                // instance was constructed with.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (all || (f.IsPublic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && Serialized(f.FieldType)))
                        f.SetValue(to, Remap(f.GetValue(from), map));
            }
        }

        static bool Serialized(Type t)
        {
            // A public field of any other class type, such as a Serializable class, is not copied
            // and keeps the copy's initial value, whereas Unity copies a Serializable class's data
            // into the clone.
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray
                || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            if (v is Array a)
            {
                Array n = (Array)a.Clone();
                if (a.Rank == 1) for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map), i);
                return n;
            }
            if (v is null || !v.GetType().IsGenericType || v.GetType().GetGenericTypeDefinition() != typeof(List<>)) return v;
            IList list = (IList)Activator.CreateInstance(v.GetType());
            foreach (object x in (IList)v) list.Add(Remap(x, map));
            return list;
        }
    }
}
