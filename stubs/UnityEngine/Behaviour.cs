// Stands in for UnityEngine.Behaviour and MonoBehaviour (enabled, coroutines, print) and the yield
// instructions. Coroutines run until their first yield inside StartCoroutine and are resumed by the
// frame step (StandIn.cs) after Update.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                var mb = this as MonoBehaviour;
                if (mb != null) StandIn.EnabledChanged(mb);
            }
        }

        public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; } }
    }

    public partial class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_Started, m_EnabledCalled;

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            return Coroutine.Start(this, routine, null);
        }

        /// <summary>Starts the IEnumerator method of that name, the most-derived declaration (any visibility).</summary>
        public Coroutine StartCoroutine(string methodName)
        {
            StandIn.Message m = StandIn.FindMessage(GetType(), methodName);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.method.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)StandIn.Call(this, m, null);
            return routine == null ? null : Coroutine.Start(this, routine, methodName);
        }

        /// <summary>Stops the coroutines started by this name.</summary>
        public void StopCoroutine(string methodName) { Coroutine.Stop(this, c => c.m_MethodName == methodName); }

        public void StopAllCoroutines() { Coroutine.Stop(this, c => true); }
    }

    public partial class YieldInstruction
    {
    }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public abstract partial class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed partial class Coroutine : YieldInstruction
    {
        static readonly List<Coroutine> s_All = new List<Coroutine>();

        internal readonly MonoBehaviour m_Owner;
        internal readonly string m_MethodName;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        float m_WaitUntil;
        int m_YieldFrame;

        Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_Owner = owner;
            m_MethodName = methodName;
            m_Stack.Push(routine);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (owner.m_Destroyed || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine, methodName);
            s_All.Add(c);
            c.Advance();
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in s_All)
                if (!c.m_Done && ReferenceEquals(c.m_Owner, owner) && match(c)) c.m_Done = true;
        }

        internal static void Clear() { s_All.Clear(); }

        /// <summary>Resumes every coroutine whose wait is over (yield null, WaitForSeconds, a nested
        /// enumerator or CustomYieldInstruction) and that did not yield in this frame already.</summary>
        internal static void ResumeAll()
        {
            foreach (Coroutine c in s_All.ToArray())
            {
                if (c.m_Done) continue;
                MonoBehaviour o = c.m_Owner;
                if (o.m_Destroyed || o.m_GameObject == null || !o.m_GameObject.activeInHierarchy) { c.m_Done = true; continue; }
                if (c.m_YieldFrame >= Time.frameCount) continue;
                if (Time.time + 1e-5f < c.m_WaitUntil) continue;
                c.Advance();
            }
            s_All.RemoveAll(c => c.m_Done);
        }

        void Advance()
        {
            m_WaitUntil = 0f;
            while (!m_Done)
            {
                IEnumerator top = m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    m_Done = true;
                    return;
                }
                if (m_Done) return;
                if (!more)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) m_Done = true;
                    continue;
                }
                object y = top.Current;
                var nested = y as IEnumerator;
                if (nested != null)
                {
                    m_Stack.Push(nested);
                    continue;
                }
                // A yielded Coroutine is neither an IEnumerator nor a WaitForSeconds, so here it
                // waits only one frame; Unity waits until that coroutine has finished.
                var wait = y as WaitForSeconds;
                if (wait != null) m_WaitUntil = Time.time + wait.m_Seconds;
                m_YieldFrame = Time.frameCount;
                return;
            }
        }
    }
}
