// Stand-in for Unity's UnityEvent and UnityEvent<T0>: Invoke calls every added listener in the order added; a listener's
// exception is logged and the next listener is called.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddDelegate(call);

        public void Invoke()
        {
            foreach (Delegate call in Snapshot())
            {
                EngineLoop.Guard(() => ((UnityAction)call)());
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddDelegate(call);

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in Snapshot())
            {
                EngineLoop.Guard(() => ((UnityAction<T0>)call)(arg0));
            }
        }
    }
}
