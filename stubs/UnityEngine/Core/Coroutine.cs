// Stand-in for Unity's coroutines and yield instructions: a coroutine steps after Update (or at the
// end of the frame for WaitForEndOfFrame), nested IEnumerators run in place.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !predicate(); }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        object waitingFor;
        float resumeAt;
        int resumeFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            stack.Push(routine);
        }

        bool Ready(bool endOfFrame)
        {
            if (waitingFor is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (Time.frameCount < resumeFrame) return false;
            switch (waitingFor)
            {
                case null:
                    return true;
                case WaitForSeconds _:
                    return Time.time >= resumeAt - 1e-5f;
                case CustomYieldInstruction c:
                    return !c.keepWaiting;
                case Coroutine other:
                    return other.done;
                // Any other yielded object resumes on the next frame here, including an
                // AsyncOperation or a WaitForFixedUpdate. Unity holds the coroutine until the
                // operation is done or the next fixed step has run.
                default:
                    return true;
            }
        }

        internal void Step()
        {
            while (!done)
            {
                var top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                    return;
                }
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) done = true;
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    stack.Push(nested);
                    continue;
                }
                waitingFor = current;
                resumeFrame = Time.frameCount + 1;
                if (current is WaitForSeconds w)
                {
                    resumeAt = Time.time + w.seconds;
                    resumeFrame = Time.frameCount;
                }
                if (current is WaitForEndOfFrame) resumeFrame = Time.frameCount;
                return;
            }
        }

        internal static void Tick(MonoBehaviour owner, bool endOfFrame)
        {
            foreach (var co in owner.coroutines.ToArray())
            {
                if (co.done || !co.Ready(endOfFrame)) continue;
                co.Step();
                if (co.done) owner.coroutines.Remove(co);
            }
        }
    }
}
