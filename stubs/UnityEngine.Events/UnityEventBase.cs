// Stand-in for Unity's UnityEventBase: the listener list behind UnityEvent and UnityEvent<T0>.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        private List<Delegate> m_Listeners = new List<Delegate>();

        internal void AddDelegate(Delegate call) => m_Listeners.Add(call);

        /// <summary>The listeners as they were when Invoke began, so a listener may add others.</summary>
        internal Delegate[] Snapshot() => m_Listeners.ToArray();
    }
}
