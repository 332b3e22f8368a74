// Stand-in for UnityEngine.GameObject: components, active state, Find by name/path/tag, SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal readonly Transform tr;
        internal bool act = true, isAsset, keep;

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool asset)
        {
            objName = name;
            isAsset = asset;
            tr = new Transform();
            tr.go = this;
            comps.Add(tr);
            if (!asset) EngineLoop.objects.Add(this);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        /// <summary>
        /// Any int is stored here, whereas Unity accepts only layers 0 to 31 and reports an error
        /// for others.
        /// </summary>
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return act; } }

        /// Active itself and through every parent (prefab assets included).
        internal bool ActiveChain
        {
            get
            {
                for (Transform t = tr; !(t is null); t = t.parentT) if (!t.go.act) return false;
                return true;
            }
        }

        /// Active in the scene: what the lifecycle runs on.
        internal bool Live
        {
            get
            {
                GameObject g = this;
                while (true)
                {
                    if (g.destroyed || g.doomed || !g.act) return false;
                    if (g.tr.parentT is null) return !g.isAsset;
                    g = g.tr.parentT.go;
                }
            }
        }

        public void SetActive(bool value)
        {
            if (act == value) return;
            act = value;
            EngineLoop.Sync(this);
        }

        public void SetActiveRecursively(bool state)
        {
            foreach (GameObject g in EngineLoop.Hierarchy(this)) g.act = state;
            EngineLoop.Sync(this);
        }

        public T AddComponent<T>() where T : Component
        {
            T c = (T)Activator.CreateInstance(typeof(T), true);
            c.go = this;
            comps.Add(c);
            if (c is Behaviour b) EngineLoop.Sync(b);
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in comps) if (c is T t && !c.destroyed) return t;
            return null;
        }

        /// By class name (its own or a base class's), e.g. "UILabel".
        public Component GetComponent(string type)
        {
            foreach (Component c in comps)
                for (Type t = c.GetType(); t != typeof(Component) && !(t is null); t = t.BaseType)
                    if (t.Name == type && !c.destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>() where T : Component
        {
            List<T> found = new List<T>();
            foreach (Component c in comps) if (c is T t && !c.destroyed) found.Add(t);
            return found.ToArray();
        }

        /// Depth first over this object and its children; only active objects count.
        public T GetComponentInChildren<T>() where T : Component
        {
            foreach (GameObject g in EngineLoop.Hierarchy(this))
                if (g.ActiveChain) { T c = g.GetComponent<T>(); if (!(c is null)) return c; }
            return null;
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            List<T> found = new List<T>();
            foreach (GameObject g in EngineLoop.Hierarchy(this))
                if (g.ActiveChain) found.AddRange(g.GetComponents<T>());
            return found.ToArray();
        }

        /// Active scene objects only; "a/b" matches a "b" whose parent is "a".
        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            foreach (GameObject g in EngineLoop.objects)
            {
                if (g.destroyed || !g.ActiveChain) continue;
                int i = parts.Length - 1;
                for (Transform t = g.tr; i >= 0 && !(t is null) && t.go.objName == parts[i]; t = t.parentT) i--;
                if (i < 0) return g;
            }
            return null;
        }

        /// <summary>
        /// Any tag string is accepted here and an unknown one just gives null, whereas Unity throws
        /// an exception for a tag that is not defined in its tag list.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject g in EngineLoop.objects)
                if (!g.destroyed && g.tag == tag && g.ActiveChain) return g;
            return null;
        }

        public void SendMessage(string methodName, SendMessageOptions options) { Send(methodName, null, false, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { Send(methodName, value, true, options); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { Upwards(methodName, null, false, options); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { Upwards(methodName, value, true, options); }

        internal void Send(string method, object value, bool hasValue, SendMessageOptions options)
        {
            bool got = ActiveChain && Deliver(method, value, hasValue);
            if (!got && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + method + " has no receiver! (" + objName + ")");
        }

        void Upwards(string method, object value, bool hasValue, SendMessageOptions options)
        {
            bool got = false;
            if (ActiveChain)
                for (Transform t = tr; !(t is null); t = t.parentT) got |= t.go.Deliver(method, value, hasValue);
            if (!got && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessageUpwards " + method + " has no receiver! (" + objName + ")");
        }

        /// Calls the method on every script of this object, disabled ones included.
        bool Deliver(string method, object value, bool hasValue)
        {
            bool got = false;
            foreach (Component c in comps.ToArray())
                if (c is Behaviour && !c.destroyed) got |= EngineLoop.Call(c, method, value, hasValue);
            return got;
        }
    }
}
