// Stand-in for DOTween's TweenExtensions (control: Kill, Play, Pause, IsPlaying) and TweenSettingsExtensions
// (settings and sequence building: SetEase, SetLoops, SetId, SetUpdate, OnComplete, OnStepComplete, Append, Join,
// AppendCallback).
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        /// <summary>complete = true sends the tween to its end and fires its callbacks before killing it.</summary>
        public static void Kill(this Tween t, bool complete = false) => t?.DoKill(complete);

        public static bool IsPlaying(this Tween t) => t != null && t.isActive && t.isPlaying;

        public static T Play<T>(this T t) where T : Tween
        {
            if (t.isActive && !t.isComplete)
            {
                t.isPlaying = true;
            }
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            t.isPlaying = false;
            return t;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t is Tweener tw)
            {
                tw.ease = ease;
                tw.easeCurve = null;
            }
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            if (t is Tweener tw)
            {
                tw.easeCurve = animCurve;
            }
            return t;
        }

        /// <summary>-1 loops forever; 0 counts as 1.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loopType = loopType;
            return t.SetLoops(loops);
        }

        public static T SetId<T>(this T t, string stringId) where T : Tween
        {
            t.id = stringId;
            return t;
        }

        /// <summary>true: the tween runs on unscaled time, so it keeps going while Time.timeScale is 0.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStepComplete = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Insert(s.duration, t, null);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            s.Insert(s.lastStart, t, null);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.Insert(s.duration, null, callback);
            return s;
        }
    }
}
