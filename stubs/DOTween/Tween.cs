// Stand-in for DOTween's tween types (Tween, Tweener, Sequence, the callback delegates and enums): a tween plays a
// duration per loop, with an ease, loops (Restart/Yoyo; -1 = endless) and callbacks. Tweens and sequences play on
// their own as soon as they are made (DOTween's default autoplay); DOTween advances them each frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>Numbered from InSine on in families of three (In, Out, InOut), which Evaluate relies on.</summary>
    public enum Ease
    {
        Unset, Linear,
        InSine,
        OutQuad = 6, InOutQuad,
        InCubic,
        OutCirc = 21
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum LogBehaviour
    {
        ErrorsOnly
    }

    public interface IDOTweenInit
    {
    }

    public abstract class ABSSequentiable
    {
    }

    public abstract class Tween : ABSSequentiable
    {
        internal object id;
        internal object target;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool isIndependentUpdate;
        internal TweenCallback onStepComplete;
        internal TweenCallback onComplete;
        internal bool isActive = true;
        internal bool isPlaying = true;
        internal bool isComplete;
        internal bool isNested;
        private bool m_Started;
        private float m_Elapsed;
        private int m_Loop;

        internal float fullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        /// <summary>Start values are taken when the tween first plays, as in DOTween.</summary>
        internal void Startup()
        {
            if (!m_Started)
            {
                m_Started = true;
                OnStartup();
            }
        }

        internal virtual void OnStartup()
        {
        }

        /// <summary>Sets the animated values for a time inside one loop (0..duration, forward).</summary>
        internal abstract void Apply(float time);

        internal virtual void OnLoopRestart()
        {
        }

        internal virtual bool IsTargetDestroyed() => target is UnityEngine.Object o && o == null;

        private void ApplyLoop(float time, int loop)
        {
            Apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - time : time);
        }

        /// <summary>Puts a nested tween at a time from its start, its loops included.</summary>
        internal void Goto(float time)
        {
            Startup();
            int loop = duration > 0 ? (int)Math.Min(time / duration, loops < 0 ? int.MaxValue : loops - 1) : 0;
            ApplyLoop(Math.Min(time - loop * duration, duration), loop);
        }

        internal void Advance(float dt)
        {
            Startup();
            m_Elapsed += dt;
            while (true)
            {
                if (m_Elapsed < duration)
                {
                    ApplyLoop(m_Elapsed, m_Loop);
                    return;
                }
                ApplyLoop(duration, m_Loop);
                m_Loop++;
                if ((loops >= 0 && m_Loop >= loops) || duration <= 0)
                {
                    Finish();
                    return;
                }
                m_Elapsed -= duration;
                onStepComplete?.Invoke();
                if (!isActive || !isPlaying)
                {
                    return;
                }
                OnLoopRestart();
            }
        }

        private void Finish()
        {
            isComplete = true;
            isPlaying = false;
            onStepComplete?.Invoke();
            onComplete?.Invoke();
            DoKill(false);
        }

        /// <summary>
        /// Complete goes to the end of the last loop (of the current one when the loops are endless) and fires the
        /// callbacks; a plain kill fires none.
        /// </summary>
        internal void DoKill(bool complete)
        {
            if (!isActive)
            {
                return;
            }
            if (complete && !isComplete)
            {
                Startup();
                ApplyLoop(duration, loops < 0 ? m_Loop : loops - 1);
                Finish();
                return;
            }
            isActive = false;
            isPlaying = false;
            DOTween.Remove(this);
        }
    }

    public class Tweener : Tween
    {
        private readonly Func<Action<float>> m_Setup;
        private Action<float> m_Apply;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve easeCurve;

        /// <summary>setup reads the start value when the tween starts and returns what applies an eased 0..1.</summary>
        internal Tweener(object target, float duration, Func<Action<float>> setup)
        {
            this.target = target;
            this.duration = duration;
            m_Setup = setup;
            DOTween.Add(this);
        }

        internal override void OnStartup() => m_Apply = m_Setup();

        internal override void Apply(float time)
        {
            float t = duration > 0 ? time / duration : 1f;
            m_Apply(easeCurve != null ? easeCurve.Evaluate(t) : Evaluate(ease, t));
        }

        private static float Evaluate(Ease ease, float t)
        {
            if (ease == Ease.Unset)
            {
                ease = Ease.OutQuad;
            }
            if (ease == Ease.Linear)
            {
                return t;
            }
            int family = (ease - Ease.InSine) / 3;
            switch ((ease - Ease.InSine) % 3)
            {
                case 0:
                    return EaseIn(family, t);
                case 1:
                    return 1f - EaseIn(family, 1f - t);
                default:
                    return t < 0.5f ? EaseIn(family, 2f * t) / 2f : 1f - EaseIn(family, 2f - 2f * t) / 2f;
            }
        }

        private static float EaseIn(int family, float t)
        {
            switch (family)
            {
                case 0:
                    return 1f - (float)Math.Cos(t * Math.PI / 2);
                case 1:
                case 2:
                    return (float)Math.Pow(t, family + 1);
                default:
                    return 1f - (float)Math.Sqrt(1 - t * t);
            }
        }
    }

    /// <summary>
    /// Tweens and callbacks on one timeline (Append after the end, Join beside the last one). Each nested tween takes
    /// its start values when the sequence reaches it. Sequences loop with Restart (the only kind the callers use).
    /// </summary>
    public sealed class Sequence : Tween
    {
        private class Item
        {
            public float start;
            public Tween tween;
            public TweenCallback callback;
            public bool done;
        }

        private readonly List<Item> m_Items = new List<Item>();
        private float m_LastStart;

        internal Sequence()
        {
            DOTween.Add(this);
        }

        internal void Insert(float start, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                tween.isNested = true;
                DOTween.Remove(tween);
            }
            m_Items.Add(new Item { start = start, tween = tween, callback = callback });
            m_LastStart = start;
            duration = Math.Max(duration, start + (tween != null ? tween.fullDuration : 0f));
        }

        internal float lastStart => m_LastStart;

        internal override void Apply(float time)
        {
            foreach (Item item in m_Items.ToArray())
            {
                if (time < item.start || item.done)
                {
                    continue;
                }
                if (item.tween == null)
                {
                    item.done = true;
                    item.callback?.Invoke();
                    continue;
                }
                float local = Math.Min(time - item.start, item.tween.fullDuration);
                item.tween.Goto(local);
                if (local >= item.tween.fullDuration)
                {
                    item.done = true;
                    item.tween.onStepComplete?.Invoke();
                    item.tween.onComplete?.Invoke();
                }
            }
        }

        /// <summary>A new loop rewinds the nested tweens, last first, to their start values.</summary>
        internal override void OnLoopRestart()
        {
            for (int i = m_Items.Count - 1; i >= 0; i--)
            {
                Item item = m_Items[i];
                if (item.tween != null)
                {
                    item.tween.Goto(0f);
                }
                item.done = false;
            }
        }

        internal override bool IsTargetDestroyed() => m_Items.Exists(i => i.tween != null && i.tween.IsTargetDestroyed());
    }
}
