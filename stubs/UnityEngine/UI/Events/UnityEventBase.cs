// Stand-in for Unity's UnityEventBase: keeps an event's listeners in the order they were added.
// The list is a serialized private field so Instantiate copies it and rebinds delegates whose
// target is a copied object. A listener's exception is not caught here; it goes to the caller.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<Delegate> m_Calls = new List<Delegate>();

        private List<Delegate> Calls
        {
            get
            {
                if (m_Calls == null)
                {
                    m_Calls = new List<Delegate>();
                }
                return m_Calls;
            }
        }

        protected void AddCall(Delegate call)
        {
            if (call == null)
            {
                throw new ArgumentNullException(nameof(call));
            }
            Calls.Add(call);
        }

        // Removes every listener with the same target and method, as Unity does.
        protected void RemoveCall(Delegate call)
        {
            if (call == null)
            {
                return;
            }
            Calls.RemoveAll(d => ReferenceEquals(d.Target, call.Target) && d.Method == call.Method);
        }

        public void RemoveAllListeners()
        {
            Calls.Clear();
        }

        // A copy, so listeners added or removed while the event runs take effect on the next Invoke.
        protected Delegate[] GetCalls()
        {
            return Calls.ToArray();
        }
    }
}
