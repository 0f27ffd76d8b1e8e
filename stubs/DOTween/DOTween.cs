// Stand-in for DOTween's DOTween class: makes tweens and sequences, kills them by id or target, and advances every
// playing tween once a frame through EngineLoop.FrameHooks (scaled Time.deltaTime, or Time.unscaledDeltaTime after
// SetUpdate(true)). A tween whose target object was destroyed is killed without callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> s_Tweens = new List<Tween>();
        private static readonly Action s_Update = Update;

        public static IDOTweenInit Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
            Hook();
            return null;
        }

        public static Sequence Sequence() => new Sequence();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new Tweener(null, duration, () =>
            {
                float from = getter();
                return e => setter(from + (endValue - from) * e);
            });
        }

        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return new Tweener(null, duration, () =>
            {
                float from = getter().a;
                return e =>
                {
                    Color c = getter();
                    c.a = from + (endValue - from) * e;
                    setter(c);
                };
            });
        }

        /// <summary>
        /// Kills the tweens whose id or target is targetOrId (as DOTween does, a Tween passed here matches neither, so
        /// it kills nothing); complete sends them to their end and fires OnComplete first. Returns how many.
        /// </summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int count = 0;
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (t.isActive && (Equals(t.id, targetOrId) || ReferenceEquals(t.target, targetOrId)))
                {
                    t.DoKill(complete);
                    count++;
                }
            }
            return count;
        }

        /// <summary>For the host and tests: kills every tween without callbacks (a new run in the same process).</summary>
        public static int KillAll()
        {
            int count = s_Tweens.Count;
            foreach (Tween t in s_Tweens.ToArray())
            {
                t.DoKill(false);
            }
            return count;
        }

        internal static void Add(Tween t)
        {
            s_Tweens.Add(t);
            Hook();
        }

        internal static void Remove(Tween t) => s_Tweens.Remove(t);

        private static void Hook()
        {
            if (!EngineLoop.FrameHooks.Contains(s_Update))
            {
                EngineLoop.FrameHooks.Add(s_Update);
            }
        }

        private static void Update()
        {
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (!t.isActive || !t.isPlaying || t.isNested)
                {
                    continue;
                }
                if (t.IsTargetDestroyed())
                {
                    t.DoKill(false);
                    continue;
                }
                t.Advance(t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
            }
        }
    }
}
