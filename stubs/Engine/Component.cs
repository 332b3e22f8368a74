// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (lifecycle, Invoke, coroutines).
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.tr; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public Renderer renderer { get { return go.GetComponent<Renderer>(); } }
        public Collider collider { get { return go.GetComponent<Collider>(); } }
        public Animation animation { get { return go.GetComponent<Animation>(); } }
        public Camera camera { get { return go.GetComponent<Camera>(); } }
        public AudioSource audio { get { return go.GetComponent<AudioSource>(); } }
        public ParticleSystem particleSystem { get { return go.GetComponent<ParticleSystem>(); } }

        public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>() where T : Component { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() where T : Component { return go.GetComponentsInChildren<T>(); }

        public void SendMessage(string methodName) { go.Send(methodName, null, false, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { go.Send(methodName, null, false, options); }

        /// Called on a fresh copy made by Instantiate once its fields are copied; stand-ins deep-copy private state here.
        internal virtual void Cloned() { }
    }

    public class Behaviour : Component
    {
        internal bool on = true;
        internal bool awoken, live, started;   // live: OnEnable has run and OnDisable has not

        public bool enabled
        {
            get { return on; }
            set { if (on != value) { on = value; EngineLoop.Sync(this); } }
        }

        internal bool Runnable { get { return live && !destroyed && !doomed && go.Live; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) { Debug.Log(message); }

        /// Calls the method after `time` seconds of scaled time (also when the object is inactive).
        public void Invoke(string methodName, float time)
        {
            EngineLoop.invokes.Add(new EngineLoop.Pending { owner = this, method = methodName, at = Time.now + time, frame = EngineLoop.frame });
        }

        /// Runs to the first yield at once; refused (null) when the object is not active.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineLoop.StartRoutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return EngineLoop.StartRoutine(this, (IEnumerator)EngineLoop.FindMethod(GetType(), methodName, false).Invoke(this, null), methodName);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in EngineLoop.routines) if (ReferenceEquals(c.owner, this) && c.method == methodName) c.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in EngineLoop.routines) if (ReferenceEquals(c.owner, this)) c.done = true;
        }
    }
}
