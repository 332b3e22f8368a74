// Stand-in for UnityEngine's yield instructions: YieldInstruction, WaitForSeconds, WaitForEndOfFrame, Coroutine, AsyncOperation.
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    /// Waits the given seconds of scaled time (at least one frame).
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// Resumes after LateUpdate of the same frame.
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// A running coroutine; yielding it waits until it has finished.
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal bool done;
        internal object wait;
        internal int frame;
        internal double resumeAt;
    }

    /// A scene load or unload; yielding it waits until isDone.
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get { return isDone ? 1f : 0f; } }
    }
}
