// Stands in for Unity: UnityEvent and UnityAction (runtime listeners only, no persistent calls).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Unity's base class also has RemoveAllListeners; this one does not, and UnityEvent below has
    /// no RemoveListener either.
    /// </summary>
    public abstract class UnityEventBase
    {
        // Unity skips a listener whose target is a destroyed Object.
        protected static bool AllowInvoke(Delegate call)
        {
            if (call == null)
            {
                return false;
            }
            Object target = call.Target as Object;
            return ReferenceEquals(target, null) || target != null;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray())
            {
                if (AllowInvoke(call))
                {
                    call();
                }
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { calls.RemoveAll(c => c == call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray())
            {
                if (AllowInvoke(call))
                {
                    call(arg0);
                }
            }
        }
    }
}
