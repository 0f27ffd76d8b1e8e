// Stand-in for Unity's MonoBehaviour and its yield instructions: the messages (Awake, OnEnable, Start, Update, ...)
// are found by name and sent by EngineLoop; coroutines, Invoke and print work as in the player.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;

        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCoroutine(this, routine);

        /// <summary>
        /// Stops the routine whichever behaviour started it. Unity stops only coroutines started on
        /// the behaviour it is called on.
        /// </summary>
        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.Stop();
            }
        }

        public void StopAllCoroutines() => EngineLoop.StopCoroutines(this);

        public void Invoke(string methodName, float time) => EngineLoop.Invoke(this, methodName, time);
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public void Reset()
        {
        }
    }

    /// <summary>Counts from the first check of each wait, so one instance can be yielded again.</summary>
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float m_Time;
        private float m_Until = -1f;

        public WaitForSecondsRealtime(float time)
        {
            m_Time = time;
        }

        public override bool keepWaiting
        {
            get
            {
                if (m_Until < 0f)
                {
                    m_Until = Time.realtimeSinceStartup + m_Time;
                }
                if (Time.realtimeSinceStartup < m_Until)
                {
                    return true;
                }
                m_Until = -1f;
                return false;
            }
        }
    }

    /// <summary>A running coroutine: a stack of nested enumerators and what the top one waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        private readonly System.Collections.Generic.Stack<IEnumerator> m_Stack = new System.Collections.Generic.Stack<IEnumerator>();
        private object m_Wait;
        private float m_ResumeAt;
        private int m_LastFrame = -1;

        internal bool Done { get; private set; }

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_Stack.Push(routine);
        }

        internal void Stop() => Done = true;

        /// <summary>Runs the routine on to its next wait; an exception ends it and is logged.</summary>
        internal void Advance()
        {
            m_LastFrame = Time.frameCount;
            try
            {
                Step();
            }
            catch (System.Exception e)
            {
                Done = true;
                Debug.LogException(e);
            }
        }

        private void Step()
        {
            while (!Done && m_Stack.Count > 0)
            {
                IEnumerator top = m_Stack.Peek();
                if (!top.MoveNext())
                {
                    m_Stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    m_Stack.Push(nested);
                    continue;
                }
                m_Wait = current;
                if (current is WaitForSeconds wait)
                {
                    m_ResumeAt = Time.time + wait.m_Seconds;
                }
                return;
            }
            Done = true;
        }

        internal void Tick()
        {
            if (Done || m_LastFrame == Time.frameCount)
            {
                return;
            }
            switch (m_Wait)
            {
                case WaitForSeconds _ when Time.time < m_ResumeAt:
                case CustomYieldInstruction custom when custom.keepWaiting:
                case Coroutine other when !other.Done:
                    return;
            }
            Advance();
        }
    }
}
