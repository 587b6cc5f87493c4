// Stand-in for Unity's UnityAction and UnityEvent: listeners run in the order added; exceptions go to the caller.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Serialized so Instantiate copies it (rebinding delegates to copied targets).
        [SerializeField] private List<Delegate> m_Calls = new List<Delegate>();

        List<Delegate> Calls => m_Calls ?? (m_Calls = new List<Delegate>());

        protected void AddCall(Delegate call)
        {
            if (call == null) throw new ArgumentNullException(nameof(call));
            Calls.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            if (call == null) return;
            Calls.RemoveAll(d => ReferenceEquals(d.Target, call.Target) && d.Method == call.Method);
        }

        // A copy: listeners added or removed while the event runs count from the next Invoke.
        protected Delegate[] GetCalls() => Calls.ToArray();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);

        public void Invoke()
        {
            foreach (Delegate call in GetCalls()) ((UnityAction)call)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in GetCalls()) ((UnityAction<T0>)call)(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => AddCall(call);

        public void RemoveListener(UnityAction<T0, T1> call) => RemoveCall(call);

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (Delegate call in GetCalls()) ((UnityAction<T0, T1>)call)(arg0, arg1);
        }
    }
}
