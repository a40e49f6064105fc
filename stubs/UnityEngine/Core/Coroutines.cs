// Stand-in for UnityEngine's coroutine and yield instruction types, with the scheduler that runs them (Unity engine is not available here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// The scheduler does not wait for a physics step. It treats this like any other yield and
    /// resumes the coroutine in the next frame's normal phase, whereas Unity resumes it right after
    /// FixedUpdate.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return m_Predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;
        internal float m_Progress;

        public bool isDone { get { return m_IsDone; } }
        public float progress { get { return m_IsDone ? 1f : m_Progress; } }
        public bool allowSceneActivation { get; set; } = true;

        // Marks the operation done (call on the main thread).
        internal void SetDone()
        {
            m_IsDone = true;
            m_Progress = 1f;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal int m_WaitFrame;
        internal double m_WaitUntil;
        internal bool m_Done;
        internal bool m_Stepping;

        internal Coroutine() { }
    }

    internal static class Scheduler
    {
        static readonly List<Coroutine> s_Running = new List<Coroutine>();
        static bool s_InEndOfFrame;
        internal static bool s_InFrame;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (owner.m_Destroyed || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.m_Owner = owner;
            c.m_Root = routine;
            c.m_MethodName = methodName;
            c.m_Stack.Push(routine);
            s_Running.Add(c);
            Step(c);
            return c;
        }

        // Runs the coroutine until it yields something that makes it wait.
        static void Step(Coroutine c)
        {
            if (c.m_Stepping) return;
            c.m_Stepping = true;
            try
            {
                while (!c.m_Done)
                {
                    IEnumerator top = c.m_Stack.Peek();
                    bool moved;
                    try { moved = top.MoveNext(); }
                    catch (Exception e)
                    {
                        Debug.LogException(e, c.m_Owner);
                        c.m_Done = true;
                        return;
                    }
                    if (c.m_Done) return;
                    if (!moved)
                    {
                        c.m_Stack.Pop();
                        if (c.m_Stack.Count == 0) { c.m_Done = true; ResumeWaiters(c); return; }
                        continue;
                    }
                    object y = top.Current;
                    c.m_Wait = y;
                    // Between frames (host code) counts as the end of the previous frame.
                    c.m_WaitFrame = s_InFrame ? Time.frameCount : Time.frameCount - 1;
                    if (y is CustomYieldInstruction || y is AsyncOperation || y is Coroutine)
                    {
                        if (IsReady(c, y)) continue;
                        return;
                    }
                    if (y is IEnumerator) { c.m_Stack.Push((IEnumerator)y); continue; }
                    if (y is WaitForSeconds) c.m_WaitUntil = Time.s_Time + ((WaitForSeconds)y).m_Seconds;
                    else if (y is WaitForEndOfFrame) c.m_WaitFrame = s_InEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
                    return;
                }
            }
            finally { c.m_Stepping = false; }
        }

        // A coroutine that yielded this one goes on as soon as it ends.
        static void ResumeWaiters(Coroutine finished)
        {
            foreach (Coroutine w in s_Running.ToArray())
                if (!w.m_Done && w.m_Wait == (object)finished && !w.m_Stepping) Step(w);
        }

        static bool IsReady(Coroutine c, object y)
        {
            if (y is CustomYieldInstruction)
            {
                try { return !((CustomYieldInstruction)y).keepWaiting; }
                catch (Exception e) { Debug.LogException(e, c.m_Owner); c.m_Done = true; return false; }
            }
            if (y is AsyncOperation) return ((AsyncOperation)y).isDone;
            if (y is Coroutine) return ((Coroutine)y).m_Done;
            if (y is WaitForSeconds) return Time.s_Time + 1e-6 >= c.m_WaitUntil;
            return true;
        }

        // Resumes the coroutines due in this phase of the frame.
        internal static void Resume(bool endOfFrame)
        {
            s_InEndOfFrame = endOfFrame;
            try
            {
                foreach (Coroutine c in s_Running.ToArray())
                {
                    if (c.m_Done) continue;
                    if (c.m_Owner.m_Destroyed) { c.m_Done = true; continue; }
                    object y = c.m_Wait;
                    if (y is WaitForEndOfFrame)
                    {
                        if (!endOfFrame || Time.frameCount < c.m_WaitFrame) continue;
                    }
                    else
                    {
                        if (endOfFrame) continue;
                        if (Time.frameCount <= c.m_WaitFrame && !(y is Coroutine || y is AsyncOperation)) continue;
                        if (!IsReady(c, y)) continue;
                    }
                    Step(c);
                }
            }
            finally { s_InEndOfFrame = false; }
            s_Running.RemoveAll(x => x.m_Done);
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in s_Running)
                if (c.m_Owner == (object)owner && c.m_Root == routine) c.m_Done = true;
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.m_Owner == (object)owner) routine.m_Done = true;
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in s_Running)
                if (c.m_Owner == (object)owner && c.m_MethodName == methodName) c.m_Done = true;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_Running)
                if (c.m_Owner == (object)owner) c.m_Done = true;
        }

        internal static void Reset() { s_Running.Clear(); }
    }

    internal static class Invoker
    {
        sealed class Entry
        {
            public MonoBehaviour Owner;
            public string Name;
            public double Due;
            public float Rate;
            public bool Repeat;
            public bool Cancelled;
        }

        static readonly List<Entry> s_Entries = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string name, float time, float repeatRate)
        {
            bool repeat = repeatRate >= 0f;
            if (repeat && repeatRate <= 0.00001f)
            {
                Debug.LogError("Invoke repeat rate has to be larger than 0.00001F");
                return;
            }
            s_Entries.Add(new Entry { Owner = owner, Name = name, Due = Time.s_Time + time, Rate = repeatRate, Repeat = repeat });
        }

        internal static void Cancel(MonoBehaviour owner, string name)
        {
            foreach (Entry e in s_Entries)
                if (e.Owner == (object)owner && (name == null || e.Name == name)) e.Cancelled = true;
        }

        internal static bool IsInvoking(MonoBehaviour owner, string name)
        {
            foreach (Entry e in s_Entries)
                if (!e.Cancelled && e.Owner == (object)owner && (name == null || e.Name == name)) return true;
            return false;
        }

        internal static void Run()
        {
            foreach (Entry e in s_Entries.ToArray())
            {
                if (e.Cancelled) continue;
                if (e.Owner.m_Destroyed) { e.Cancelled = true; continue; }
                if (Time.s_Time + 1e-6 < e.Due) continue;
                if (e.Repeat) e.Due += e.Rate; else e.Cancelled = true;
                if (!Messages.Send(e.Owner, e.Name, null))
                    Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Name + " couldn't be called.");
            }
            s_Entries.RemoveAll(x => x.Cancelled);
        }

        internal static void Reset() { s_Entries.Clear(); }
    }
}
