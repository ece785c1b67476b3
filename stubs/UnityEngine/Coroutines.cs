// Stand-in for the Unity engine (not rebuilt): coroutines, their yield instructions, and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>Work that ends later (a web request, a load); a coroutine that yields it resumes once it is done.</summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; protected internal set; }
        /// <summary>
        /// Progress here jumps straight from 0 to 1 when the operation completes. Unity reports
        /// partial progress while the operation is still running.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
        public event Action<AsyncOperation> completed;
        protected internal void Complete()
        {
            isDone = true;
            completed?.Invoke(this);
        }
    }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.unscaledTime + time; }
        public override bool keepWaiting => Time.unscaledTime < until;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal object waitFor;
        internal float resumeAt;
        internal int steppedFrame;
        internal bool done;
        internal bool threw;
    }

    internal static class Coroutines
    {
        internal enum Phase { Fixed, Update, EndOfFrame }

        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static void Clear() => running.Clear();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = MethodName(routine) };
            running.Add(c);
            Step(c);
            return c;
        }

        // The compiler names an iterator's class "<Method>d__N".
        static string MethodName(IEnumerator routine)
        {
            string n = routine.GetType().Name;
            return n.StartsWith("<") && n.Contains(">") ? n.Substring(1, n.IndexOf('>') - 1) : n;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in running.Where(c => c.owner == (object)owner && which(c)).ToList())
            {
                c.done = true;
                running.Remove(c);
            }
        }

        internal static void Run(Phase phase)
        {
            foreach (Coroutine c in running.ToList())
            {
                // As in Unity, a coroutine waiting on one that threw is stopped with it.
                if (c.waitFor is Coroutine inner && inner.threw) c.done = c.threw = true;
                if (!c.done && Ready(c, phase)) Step(c);
            }
            running.RemoveAll(c => c.done);
        }

        static bool Ready(Coroutine c, Phase phase)
        {
            switch (c.waitFor)
            {
                case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
                case WaitForFixedUpdate _: return phase == Phase.Fixed;
            }
            if (phase != Phase.Update || c.steppedFrame == Time.frameCount) return false;
            switch (c.waitFor)
            {
                case WaitForSeconds _: return Time.time >= c.resumeAt;
                case Coroutine inner: return inner.done;
                case CustomYieldInstruction y: return !y.keepWaiting;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        static void Step(Coroutine c)
        {
            c.waitFor = null;
            c.steppedFrame = Time.frameCount;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
                c.threw = true;
            }
            if (c.done) return;
            if (!more)
            {
                c.done = true;
                return;
            }
            object y = c.routine.Current;
            if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
            if (y is IEnumerator nested && !(y is CustomYieldInstruction)) y = Start(c.owner, nested);
            c.waitFor = y;
        }
    }

    internal static class Invokes
    {
        class Entry
        {
            public MonoBehaviour owner;
            public string method;
            public float at, repeat;
        }

        static readonly List<Entry> entries = new List<Entry>();

        internal static void Clear() => entries.Clear();
        internal static void Add(MonoBehaviour owner, string method, float time, float repeat) =>
            entries.Add(new Entry { owner = owner, method = method, at = Time.time + time, repeat = repeat });
        internal static void Cancel(MonoBehaviour owner, string method) =>
            entries.RemoveAll(e => e.owner == (object)owner && (method == null || e.method == method));
        internal static bool IsInvoking(MonoBehaviour owner, string method) =>
            entries.Any(e => e.owner == (object)owner && (method == null || e.method == method));

        internal static void Run()
        {
            foreach (Entry e in entries.ToList())
            {
                if (!entries.Contains(e) || Time.time < e.at) continue;
                if (e.repeat > 0) e.at += e.repeat;
                else entries.Remove(e);
                if (!e.owner.destroyed) EngineHost.Call(e.owner, e.method);
            }
        }
    }
}
