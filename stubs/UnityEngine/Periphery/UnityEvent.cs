// Unity engine stand-in (plain, not the real engine): UnityEvent and UnityAction (runtime
// listeners only).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        [NonSerialized]
        internal List<Delegate> listeners = new List<Delegate>();

        protected void Add(Delegate call)
        {
            Listeners.Add(call);
        }

        // Listeners as they were when Invoke began.
        protected Delegate[] Snapshot()
        {
            return Listeners.ToArray();
        }

        List<Delegate> Listeners
        {
            get { return listeners ?? (listeners = new List<Delegate>()); }
        }

        public void RemoveAllListeners()
        {
            Listeners.Clear();
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            Add(call);
        }

        public void Invoke()
        {
            foreach (Delegate d in Snapshot())
            {
                ((UnityAction)d)();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Snapshot())
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }
}
