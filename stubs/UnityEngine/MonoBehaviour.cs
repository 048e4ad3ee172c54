// Stand-in for UnityEngine.Behaviour and MonoBehaviour: Unity's messages (private methods too) in Unity's
// order, SendMessage delivery, and coroutines with their yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (this is MonoBehaviour b && gameObject != null && gameObject.inScene) { if (value) b.Activate(); else b.Deactivate(); }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal static readonly List<MonoBehaviour> s_live = new List<MonoBehaviour>();
        static readonly Dictionary<(Type, string, Type), MethodInfo> s_methods = new Dictionary<(Type, string, Type), MethodInfo>();
        internal bool m_awoken, m_isActive, m_started;

        internal void Activate()
        {
            if (!m_awoken) { m_awoken = true; Call("Awake"); }
            if (m_enabled && !m_isActive && !m_destroyed) { m_isActive = true; Call("OnEnable"); }
        }

        internal void Deactivate()
        {
            if (m_isActive) { m_isActive = false; Call("OnDisable"); }
        }

        internal void Destroyed()
        {
            StopAllCoroutines();
            s_live.Remove(this);
            if (m_awoken) Call("OnDestroy");
        }

        void Call(string message) { CallMethod(Find(GetType(), message, null), null); }

        /// <summary>The named method of the class or a base class, any access, taking one argument that accepts the
        /// given one's type (preferred when one is given) or none.</summary>
        static MethodInfo Find(Type type, string name, Type arg)
        {
            if (s_methods.TryGetValue((type, name, arg), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && Accepts(m, arg)
                        && (found == null || m.GetParameters().Length == (arg != null ? 1 : 0))) found = m;
            return s_methods[(type, name, arg)] = found;
        }

        static bool Accepts(MethodInfo m, Type arg)
        {
            ParameterInfo[] ps = m.GetParameters();
            return arg == null || ps.Length == 0 || ps[0].ParameterType.IsAssignableFrom(arg)
                || ps[0].ParameterType.IsPrimitive && typeof(IConvertible).IsAssignableFrom(arg);
        }

        static object[] Args(MethodInfo m, object value)
        {
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 0) return null;
            Type p = ps[0].ParameterType;
            if (value == null) return new[] { p.IsValueType ? Activator.CreateInstance(p) : null };
            return new[] { p.IsPrimitive && value is IConvertible && !p.IsInstanceOfType(value) ? Convert.ChangeType(value, p) : value };
        }

        /// <summary>Runs a message; an exception is logged, as Unity does, and the frame goes on. A method that
        /// returns IEnumerator starts as a coroutine.</summary>
        void CallMethod(MethodInfo m, object value)
        {
            if (m == null) return;
            try
            {
                if (m.Invoke(this, Args(m, value)) is IEnumerator routine) StartCoroutine(routine);
            }
            catch (Exception e) { Debug.LogError((e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).ToString()); }
        }

        /// <summary>SendMessage: the method runs on every behaviour of the object that has it.</summary>
        internal static bool Deliver(GameObject go, string methodName, object value)
        {
            bool received = false;
            foreach (Component c in go.m_components.ToArray())
                if (c is MonoBehaviour b && Find(b.GetType(), methodName, value?.GetType()) is MethodInfo m)
                {
                    received = true;
                    b.CallMethod(m, value);
                }
            return received;
        }

        /// <summary>An application message (OnApplicationPause) to every active behaviour that has it.</summary>
        internal static void SendToAll(string message, object value)
        {
            foreach (MonoBehaviour b in s_live.ToArray())
                if (b.m_isActive) b.CallMethod(Find(b.GetType(), message, value.GetType()), value);
        }

        /// <summary>One frame for the behaviours: Start, FixedUpdate, Update, coroutines, LateUpdate, destroys, end-of-frame coroutines.</summary>
        internal static void RunFrame()
        {
            foreach (MonoBehaviour b in s_live.ToArray())
                if (b.m_isActive && !b.m_started) { b.m_started = true; b.Call("Start"); }
            // FixedUpdate runs exactly once per frame here, just before Update; Unity runs it on
            // its fixed timestep, so it can run zero, one or several times in a frame depending on
            // elapsed time.
            foreach (string message in new[] { "FixedUpdate", "Update", null, "LateUpdate" })
            {
                if (message == null) { Coroutine.RunReady(false); continue; }
                foreach (MonoBehaviour b in s_live.ToArray())
                    if (b.m_isActive && b.m_started) b.Call(message);
            }
            FlushDestroyed();
            Coroutine.RunReady(true);
        }

        public Coroutine StartCoroutine(IEnumerator routine) { return Coroutine.Start(this, null, routine); }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            MethodInfo m = Find(GetType(), methodName, value?.GetType());
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Coroutine.Start(this, methodName, (IEnumerator)m.Invoke(this, Args(m, value)));
        }

        public void StopCoroutine(string methodName) { Coroutine.Stop(this, methodName); }
        public void StopAllCoroutines() { Coroutine.Stop(this, null); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>A running coroutine: what it last yielded decides when it resumes.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        static readonly List<Coroutine> s_running = new List<Coroutine>();
        static int s_endOfFrame;

        readonly MonoBehaviour m_owner;
        readonly string m_name;
        readonly IEnumerator m_routine;
        object m_wait;
        int m_frame, m_endOfFrame;
        float m_until;
        internal bool m_done;

        Coroutine(MonoBehaviour owner, string name, IEnumerator routine) { m_owner = owner; m_name = name; m_routine = routine; }

        internal static Coroutine Start(MonoBehaviour owner, string name, IEnumerator routine)
        {
            if (owner.gameObject != null && !owner.gameObject.inScene)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, name, routine);
            s_running.Add(c);
            c.Advance();
            return c;
        }

        internal static void Stop(MonoBehaviour owner, string name)
        {
            foreach (Coroutine c in s_running.ToArray())
                if (c.m_owner == (object)owner && (name == null || c.m_name == name)) { c.m_done = true; s_running.Remove(c); }
        }

        void Advance()
        {
            bool more;
            try { more = m_routine.MoveNext(); }
            catch (Exception e) { Debug.LogError(e.ToString()); more = false; }
            if (!more) { m_done = true; s_running.Remove(this); return; }
            m_wait = m_routine.Current;
            m_frame = Time.frameCount;
            m_endOfFrame = s_endOfFrame;
            if (m_wait is WaitForSeconds w) m_until = Time.time + w.m_Seconds;
        }

        bool Ready(bool endOfFrame)
        {
            if (m_wait is WaitForEndOfFrame) return endOfFrame && m_endOfFrame < s_endOfFrame;
            if (endOfFrame || Time.frameCount <= m_frame) return false;
            if (m_wait is WaitForSeconds) return Time.time >= m_until;
            return !(m_wait is Coroutine c) || c.m_done;
        }

        internal static void RunReady(bool endOfFrame)
        {
            if (endOfFrame) s_endOfFrame++;
            foreach (Coroutine c in s_running.ToArray())
                if (!c.m_done && c.Ready(endOfFrame)) c.Advance();
        }
    }
}
