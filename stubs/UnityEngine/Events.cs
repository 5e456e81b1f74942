// Stand-in for Unity's UnityEngine.Events API (UnityEvent, UnityAction), written from what the
// game's scripts call, not from Unity's sources.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>An inspector-wired call (target + method name); serialized, so Instantiate copies it and re-points targets inside the copied hierarchy.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    /// <summary>Runtime listeners are not serialized (each Instantiate copy starts without them); persistent calls are.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] internal List<Delegate> calls = new List<Delegate>();

        protected void Add(Delegate d) { if (d != null) calls.Add(d); }
        protected void Remove(Delegate d) { int i = calls.LastIndexOf(d); if (i >= 0) calls.RemoveAt(i); }
        public void RemoveAllListeners() => calls.Clear();
        public int GetPersistentEventCount() => m_PersistentCalls.Count;
        /// <summary>Stand-in for the inspector's wiring (UnityEditor's UnityEventTools.AddPersistentListener): calls target.methodName(args) on Invoke.</summary>
        public void AddPersistentListener(Object target, string methodName) =>
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName });

        protected void InvokeAll(object[] args, Action<Delegate> call)
        {
            foreach (var p in m_PersistentCalls.ToArray())
            {
                if (p.target == null) continue;
                MethodInfo mi = null;
                for (var t = p.target.GetType(); t != null && mi == null; t = t.BaseType)
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == p.methodName && (m.GetParameters().Length == args.Length || m.GetParameters().Length == 0)) { mi = m; break; }
                if (mi == null) { Debug.LogError($"Persistent listener {p.methodName} not found on {p.target}"); continue; }
                try { mi.Invoke(p.target, mi.GetParameters().Length == 0 ? null : args); }
                catch (TargetInvocationException e) { throw e.InnerException ?? e; }
            }
            foreach (var d in calls.ToArray()) call(d);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() => InvokeAll(new object[0], d => ((UnityAction)d)());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) => InvokeAll(new object[] { arg0 }, d => ((UnityAction<T0>)d)(arg0));
    }
}
