// Stand-in for SwissArmyLib's ManagedUpdateBehaviour (the project's modified copy): a MonoBehaviour whose public
// virtual OnUpdate is called once a frame, through EngineLoop.FrameHooks, while it is active and enabled.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Archon.SwissArmyLib.Events.Loops
{
    public class ManagedUpdateBehaviour : MonoBehaviour
    {
        private static readonly List<ManagedUpdateBehaviour> s_All = new List<ManagedUpdateBehaviour>();
        private static readonly Action s_Update = UpdateAll;

        public ManagedUpdateBehaviour()
        {
            s_All.Add(this);
            if (!EngineLoop.FrameHooks.Contains(s_Update))
            {
                EngineLoop.FrameHooks.Add(s_Update);
            }
        }

        public virtual void OnUpdate()
        {
        }

        private static void UpdateAll()
        {
            s_All.RemoveAll(b => b == null);
            foreach (ManagedUpdateBehaviour b in s_All.ToArray())
            {
                if (b != null && b.isActiveAndEnabled)
                {
                    try
                    {
                        b.OnUpdate();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }
    }
}
