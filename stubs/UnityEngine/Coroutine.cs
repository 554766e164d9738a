// Stand-in for the Unity engine: coroutines and the yield instructions they honour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly List<IEnumerator> stack = new List<IEnumerator>();
        internal bool done;
        internal object waitOn; // a Coroutine or AsyncOperation waited for
        int kind, frame;        // kind: 0 next frame, 1 end of frame, 2 scaled seconds, 3 waitOn
        double until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Add(routine); }

        internal bool Ready(bool endOfFrame)
        {
            if (kind == 1) return endOfFrame && Time.frames >= frame;
            if (endOfFrame) return false;
            switch (kind)
            {
                case 0: return Time.frames >= frame;
                case 2: return Time.t >= until - Engine.Eps;
                default: return waitOn is Coroutine c ? c.done : ((AsyncOperation)waitOn).isDone;
            }
        }

        // Runs the routine (and the routines it yields) up to its next wait.
        internal void Resume()
        {
            while (!done)
            {
                var top = stack[stack.Count - 1];
                object y;
                try
                {
                    if (!top.MoveNext()) y = stack;
                    else y = top.Current;
                }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (done) return;
                if (ReferenceEquals(y, stack))
                {
                    stack.RemoveAt(stack.Count - 1);
                    if (stack.Count > 0) continue;
                    done = true; // routines waiting on this one go on in the same frame
                    foreach (var w in Engine.routines.ToArray())
                        if (!w.done && ReferenceEquals(w.waitOn, this)) { w.waitOn = null; w.Resume(); }
                    return;
                }
                waitOn = null;
                if (y is Coroutine yc && yc.done) continue;
                if (y is Coroutine || y is AsyncOperation) { kind = 3; waitOn = y; }
                else if (y is WaitForSeconds ws) { kind = 2; until = Time.t + ws.seconds; }
                else if (y is WaitForEndOfFrame) { kind = 1; frame = Engine.inFrame && !Engine.inEndOfFrame ? Time.frames : Time.frames + 1; }
                else if (y is IEnumerator e) { stack.Add(e); continue; }
                else { kind = 0; frame = Time.frames + 1; }
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float seconds;
        double end = -1;
        public WaitForSecondsRealtime(float time) { seconds = time; }
        public override bool keepWaiting
        {
            get
            {
                if (end < 0) end = Time.ut + seconds;
                if (Time.ut < end - Engine.Eps) return true;
                end = -1;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    // Base of operations a coroutine can wait for. A subclass that does real-time work (a web request) says
    // so through BlocksFrame: the frame loop then waits in real time until it is done.
    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone => true;
        protected internal virtual bool BlocksFrame => false;
    }
}
