// Stand-in for SwissArmyLib's BetterCoroutines: coroutines that belong to no object, run once a frame through
// EngineLoop.FrameHooks and are known by an int id. A routine may yield null (next frame), an IEnumerator (run nested
// to its end, e.g. WaitForSecondsRealtime) or WaitForSeconds(seconds, unscaled).
using System;
using System.Collections;
using System.Collections.Generic;
using Archon.SwissArmyLib.Utils;
using UnityEngine;

namespace Archon.SwissArmyLib.Coroutines
{
    public static class BetterCoroutines
    {
        private sealed class Routine
        {
            public int id;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public float wait;
            public bool unscaled;
        }

        /// <summary>What WaitForSeconds returns; any other runner (a MonoBehaviour coroutine) waits one frame on it.</summary>
        private sealed class Wait
        {
            public float seconds;
            public bool unscaled;
        }

        private static readonly List<Routine> s_Routines = new List<Routine>();
        private static readonly Action s_Update = Update;
        private static int s_NextId;

        /// <summary>Runs the routine to its first yield now, then on each frame; returns its id for Stop.</summary>
        public static int Start(IEnumerator enumerator, UpdateLoop updateLoop = UpdateLoop.Update)
        {
            if (!EngineLoop.FrameHooks.Contains(s_Update))
            {
                EngineLoop.FrameHooks.Add(s_Update);
            }
            Routine r = new Routine { id = ++s_NextId };
            r.stack.Push(enumerator);
            s_Routines.Add(r);
            Step(r);
            return r.id;
        }

        public static bool Stop(int id) => s_Routines.RemoveAll(r => r.id == id) > 0;

        /// <summary>For the host and tests: ends every routine (a new run in the same process).</summary>
        public static void StopAll() => s_Routines.Clear();

        public static object WaitForSeconds(float seconds, bool unscaled = false)
        {
            return new Wait { seconds = seconds, unscaled = unscaled };
        }

        /// <summary>Waits on unscaled time; also works yielded from a MonoBehaviour coroutine.</summary>
        public static IEnumerator WaitForSecondsRealtime(float seconds) => new UnityEngine.WaitForSecondsRealtime(seconds);

        private static void Update()
        {
            foreach (Routine r in s_Routines.ToArray())
            {
                if (!s_Routines.Contains(r))
                {
                    continue;
                }
                if (r.wait > 0f)
                {
                    r.wait -= r.unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                    if (r.wait > 0f)
                    {
                        continue;
                    }
                }
                Step(r);
            }
        }

        private static void Step(Routine r)
        {
            try
            {
                while (r.stack.Count > 0 && s_Routines.Contains(r))
                {
                    IEnumerator top = r.stack.Peek();
                    if (!top.MoveNext())
                    {
                        r.stack.Pop();
                        continue;
                    }
                    if (top.Current is IEnumerator nested)
                    {
                        r.stack.Push(nested);
                        continue;
                    }
                    Wait w = top.Current as Wait;
                    r.wait = w != null ? w.seconds : 0f;
                    r.unscaled = w != null && w.unscaled;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            s_Routines.Remove(r);
        }
    }
}
