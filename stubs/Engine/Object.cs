// Stand-in for UnityEngine.Object: identity, destroyed-as-null equality, Destroy, Instantiate, Find*OfType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal int id = ++nextId;
        internal string objName = "";
        internal bool destroyed, doomed;   // doomed: Destroy was called, removal happens at the end of the frame

        public string name
        {
            get { return this is Component c ? c.go.objName : objName; }
            set { if (this is Component c) c.go.objName = value; else objName = value; }
        }

        public int GetInstanceID() { return id; }

        internal static bool IsNull(Object o) { return o is null || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        /// Deferred to the end of the frame (at once outside a frame); the object stays usable until then.
        public static void Destroy(Object obj)
        {
            if (IsNull(obj) || obj.doomed) return;
            if (!EngineLoop.inFrame) { EngineLoop.DestroyNow(obj); return; }
            obj.doomed = true;
            EngineLoop.pendingDestroy.Add(obj);
        }

        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) EngineLoop.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.go;
            if (!(g is null)) g.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }

        /// Objects in the scene on active GameObjects, in creation order; the array's element type is `type`.
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject g in EngineLoop.objects.ToArray())
            {
                if (g.destroyed || !g.ActiveChain) continue;
                if (type.IsInstanceOfType(g)) found.Add(g);
                foreach (Component c in g.comps) if (type.IsInstanceOfType(c)) found.Add(c);
            }
            Array arr = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
            return (Object[])arr;
        }

        public static Object Instantiate(Object original)
        {
            // Original is cast to GameObject here and at 453, so a Component throws
            // InvalidCastException in this stub, unlike Unity, which clones the component's whole
            // GameObject and returns the copied component.
            Transform t = ((GameObject)original).tr;
            return Instantiate(original, t.position, t.rotation);
        }

        /// A deep copy of the GameObject hierarchy (the game only copies GameObjects); Awake/OnEnable run on the active copies.
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The thing you want to instantiate is null.");
            return Cloner.CloneHierarchy((GameObject)original, position, rotation);
        }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }
}
