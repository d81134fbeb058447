// Part of the engine stand-in: a plain replacement for Unity's runtime, without drawing.
// Coroutines, yield instructions and Invoke timers, all on the virtual clock.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal object waitFor;        // what the coroutine waits on (null: next frame)
        internal int stampFrame;        // frame in which it yielded
        internal double resumeAt;       // for WaitForSeconds
        internal bool stepping;
        internal bool yieldedInEndOfFrame;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// Code that yields this resumes in the next frame's coroutine phase, after Update, because
    /// Ready has no case for it and treats it like a null yield; Unity resumes it after the next
    /// FixedUpdate step.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    // As in Unity, a CustomYieldInstruction is an IEnumerator: it waits one frame at a time while keepWaiting.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly double until;
        public WaitForSecondsRealtime(float time) { until = Time.realClock + time; }
        public override bool keepWaiting { get { return Time.realClock < until - 1e-6; } }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done = true;
        public bool isDone { get { return done; } }
        /// <summary>
        /// Progress is only 0 or 1 here, with no values in between; Unity reports intermediate
        /// values, and a scene load with allowSceneActivation false stops at 0.9.
        /// </summary>
        public float progress { get { return done ? 1f : 0f; } }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed
        {
            add { if (done) value(this); else onDone += value; }
            remove { onDone -= value; }
        }
        Action<AsyncOperation> onDone;
        internal void Finish()
        {
            done = true;
            if (onDone != null) { var d = onDone; onDone = null; Runtime.Safe(() => d(this)); }
        }
    }

    internal static class Scheduler
    {
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        class InvokeEntry { public MonoBehaviour owner; public string name; public double due; public float rate; public bool cancelled; }
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();

        public static void Reset() { coroutines.Clear(); invokes.Clear(); }

        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) { Debug.LogError("Coroutine couldn't be started because the routine is null"); return null; }
            if (owner.destroyed || owner.gameObjectRef == null || owner.gameObjectRef.IsAsset || !owner.gameObjectRef.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine, methodName = methodName };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        public static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines)
                if (c.owner == (object)owner && !c.done && which(c)) c.done = true;
        }
        public static void StopAll(MonoBehaviour owner) { Stop(owner, c => true); }

        // Runs the coroutine until its next yield that needs waiting.
        static void Step(Coroutine c)
        {
            c.stepping = true;
            try
            {
                while (!c.done)
                {
                    var top = c.stack.Peek();
                    bool moved;
                    try { moved = top.MoveNext(); }
                    catch (Exception e) { Runtime.LogException(e); c.done = true; break; }
                    if (c.done) break;  // stopped from inside
                    if (!moved)
                    {
                        c.stack.Pop();
                        if (c.stack.Count == 0) { c.done = true; break; }
                        continue;
                    }
                    var y = top.Current;
                    var inner = y as IEnumerator;
                    if (inner != null) { c.stack.Push(inner); continue; }
                    var co = y as Coroutine;
                    if (co != null && co.done) continue;
                    c.waitFor = y;
                    c.stampFrame = Time.StampFrame;
                    c.yieldedInEndOfFrame = Time.inEndOfFrame;
                    var ws = y as WaitForSeconds;
                    if (ws != null) c.resumeAt = Time.clock + ws.seconds;
                    break;
                }
            }
            finally { c.stepping = false; }
            // as in Unity, a coroutine waiting on this one goes on as soon as it ends
            if (c.done)
                foreach (var w in coroutines.ToArray())
                    if (w.waitFor == (object)c && !w.done && !w.stepping) Step(w);
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            var w = c.waitFor;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is Coroutine) return ((Coroutine)w).done;
            if (Time.frameIndex <= c.stampFrame) return false;
            if (w is WaitForSeconds) return Time.clock >= c.resumeAt - 1e-5;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            return true;
        }

        // The coroutine phase (after Update) or the end-of-frame phase.
        public static void RunCoroutines(bool endOfFrame)
        {
            int n = coroutines.Count;
            for (int i = 0; i < n; i++)
            {
                var c = coroutines[i];
                if (c.done || c.stepping) continue;
                if (c.owner.destroyed || !c.owner.gameObjectRef.activeInHierarchy) { c.done = true; continue; }
                // A WaitForEndOfFrame yielded during this end-of-frame phase waits for the next frame's.
                if (endOfFrame && c.yieldedInEndOfFrame && c.stampFrame == Time.frameIndex) continue;
                if (Ready(c, endOfFrame)) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        public static void AddInvoke(MonoBehaviour owner, string name, float time, float rate)
        {
            if (Messages.Find(owner.GetType(), name, 0) == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + name + " couldn't be called.");
                return;
            }
            invokes.Add(new InvokeEntry { owner = owner, name = name, due = Time.clock + time, rate = rate });
        }
        public static void CancelInvoke(MonoBehaviour owner, string name)
        {
            foreach (var e in invokes) if (e.owner == (object)owner && (name == null || e.name == name)) e.cancelled = true;
        }
        public static bool IsInvoking(MonoBehaviour owner, string name)
        {
            foreach (var e in invokes) if (!e.cancelled && e.owner == (object)owner && (name == null || e.name == name)) return true;
            return false;
        }
        public static void RunInvokes()
        {
            int n = invokes.Count;
            for (int i = 0; i < n; i++)
            {
                var e = invokes[i];
                if (e.cancelled) continue;
                if (e.owner.destroyed) { e.cancelled = true; continue; }
                if (Time.clock < e.due - 1e-5) continue;
                if (e.rate >= 0f) e.due = Math.Max(e.due + e.rate, Time.clock + 1e-4);
                else e.cancelled = true;
                Messages.Call(e.owner, e.name);
            }
            invokes.RemoveAll(e => e.cancelled);
        }
    }
}
