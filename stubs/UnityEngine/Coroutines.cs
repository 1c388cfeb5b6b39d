// Stand-in for Unity's coroutine and Invoke scheduling, counted in simulated frames and time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal object waitingFor;
        internal float resumeAt;
        internal int steppedFrame = -1;
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            running.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in running.ToArray())
                if (c.owner == (object)owner && which(c)) Finish(c);
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            running.Remove(c);
        }

        static void Step(Coroutine c)
        {
            if (c.done) return;
            c.steppedFrame = Time.frameCount;
            c.waitingFor = null;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Host.ReportException(e); more = false; }
            if (!more) { Finish(c); return; }
            object y = c.routine.Current;
            if (y is WaitForSeconds) c.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
            if (y is IEnumerator) y = Start(c.owner, (IEnumerator)y, null);
            c.waitingFor = y;
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            object w = c.waitingFor;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || c.steppedFrame == Time.frameCount) return false;
            if (w is WaitForSeconds) return Time.time >= c.resumeAt;
            if (w is Coroutine) return ((Coroutine)w).done;
            if (w != null)
            {
                PropertyInfo p = w.GetType().GetProperty("isDone");
                if (p != null) return (bool)p.GetValue(w);
            }
            return true;
        }

        /// <summary>Resumes the coroutines whose wait is over (after Update, or at the end of the frame).</summary>
        internal static void Run(bool endOfFrame)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.done) continue;
                // Only a destroyed owner ends its coroutines here. In Unity, deactivating the
                // owner's GameObject also stops all of its coroutines. Here they keep resuming
                // while the object is inactive.
                if (!c.owner) { Finish(c); continue; }
                if (Ready(c, endOfFrame)) Step(c);
            }
        }

        internal static void Clear() { running.Clear(); }
    }

    internal static class Invokes
    {
        class Entry { public MonoBehaviour owner; public string method; public float at; public float repeat; }
        static readonly List<Entry> entries = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string method, float time, float repeat)
        {
            entries.Add(new Entry { owner = owner, method = method, at = Time.time + time, repeat = repeat });
        }

        internal static void Cancel(MonoBehaviour owner, string method)
        {
            entries.RemoveAll(e => e.owner == (object)owner && (method == null || e.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return entries.Any(e => e.owner == (object)owner && (method == null || e.method == method));
        }

        internal static void Run()
        {
            foreach (Entry e in entries.ToArray())
            {
                if (!entries.Contains(e) || e.at > Time.time) continue;
                if (!e.owner) { entries.Remove(e); continue; }
                if (e.repeat >= 0) e.at += Math.Max(e.repeat, Time.fixedStep); else entries.Remove(e);
                Messages.Call(e.owner, e.method, null, false);
            }
        }

        internal static void Clear() { entries.Clear(); }
    }
}
