// Stand-in for the Unity engine: coroutines and what they yield (null, WaitForSeconds,
// WaitForSecondsRealtime, WaitUntil, WaitWhile, WaitForEndOfFrame, a nested coroutine), on simulated time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private readonly IEnumerator root;
        private object waitingOn;
        private float resumeAt;
        internal string methodName;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        internal bool Holds(IEnumerator routine) { return ReferenceEquals(root, routine) || stack.Contains(routine); }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }

        internal bool Ready(bool endOfFrame)
        {
            object w = waitingOn;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            switch (w)
            {
                case null: return true;
                case WaitForSeconds s: return Time.time >= resumeAt;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case Coroutine co: return co.done;
                case AsyncOperation op: return op.isDone;
                // Anything else, WaitForFixedUpdate included, resumes on the next ordinary step;
                // Unity holds WaitForFixedUpdate until after the next physics update.
                default: return true;
            }
        }

        internal void Step()
        {
            if (done) return;
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (done) return;
                if (!moved)
                {
                    stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                waitingOn = y;
                if (y is WaitForSeconds s) resumeAt = Time.time + s.seconds;
                return;
            }
            Stop();
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        private float until = -1f;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0f) until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < until) return true;
                until = -1f;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Done from the start, so a yielded operation never holds a coroutine back, whereas
        /// Unity's finishes only after its work.
        /// </summary>
        public bool isDone { get; internal set; } = true;
        public float progress { get { return isDone ? 1f : 0f; } }
        /// <summary>
        /// Setting this to false changes nothing here; in Unity it holds a scene load at progress
        /// 0.9.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
    }
}
