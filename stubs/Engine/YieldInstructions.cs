// Stand-in for UnityEngine's yield instructions (WaitForSeconds, WaitForEndOfFrame, Coroutine) and AsyncOperation.
using System.Collections;

namespace UnityEngine
{
    /// Waits the given seconds of scaled time (at least one frame).
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// Resumes after LateUpdate of the same frame.
    public sealed class WaitForEndOfFrame { }

    /// A running coroutine; yielding it waits until it has finished.
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal bool done;
        internal object wait;
        internal int frame;
        internal double resumeAt;
    }

    /// A scene load, done when it has been performed.
    public sealed class AsyncOperation
    {
        public bool isDone { get; internal set; }
        public float progress { get { return isDone ? 1f : 0f; } }
    }
}
