using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace DORLAVIA
{
    /// <summary>
    /// Shared UI tweens of the result panels and buttons. Looping tweens run until the caller
    /// kills the returned Tween.
    /// </summary>
    public static class GeneralTween
    {
        private static EffectConfig s_Config;

        public static void SetConfig(EffectConfig config)
        {
            s_Config = config;
        }

        /// <summary>
        /// Plays a tween made paused, such as the count-up.
        /// </summary>
        public static void StartTween(Tween tween)
        {
            tween.Play();
        }

        /// <summary>
        /// Counts the label from "from" to "to" in "steps" even steps over the duration. It is
        /// made paused; StartTween plays it.
        /// </summary>
        public static Tween TweenTextCountUp(Text text, int from, int to, float duration, int steps)
        {
            float step = 0;
            text.text = from.ToString();
            return DOTween.To(() => step, x =>
            {
                step = x;
                text.text = (from + (to - from) * (int)x / steps).ToString();
            }, steps, duration).Pause();
        }

        /// <summary>
        /// Endless pulse between baseScale and 10% larger.
        /// </summary>
        public static Tween TweeningButton(this RectTransform rect, Vector3 baseScale)
        {
            rect.localScale = baseScale;
            return rect.DOScale(baseScale * 1.1f, 0.5f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
        }

        /// <summary>
        /// Endless bob of the reward panel just above its resting Y.
        /// </summary>
        public static Tween TweeningReward(RectTransform rect, float restY)
        {
            TransformHelper.SetAnchorPosY(rect, restY);
            return rect.DOAnchorPosY(restY + 10f, 0.8f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
        }

        /// <summary>
        /// The fail image grows from nothing to scale one.
        /// </summary>
        public static Tween TweeningFail(RectTransform rect)
        {
            rect.localScale = Vector3.zero;
            return rect.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutCirc);
        }

        /// <summary>
        /// The clear image stamps down from twice its size to scale one.
        /// </summary>
        public static Tween TweeningClear(RectTransform rect)
        {
            rect.localScale = Vector3.one * 2f;
            return rect.DOScale(Vector3.one, 0.4f).SetEase(Ease.InCubic);
        }

        /// <summary>
        /// An earned star pops in along the configured curve.
        /// </summary>
        public static Tween TweeningStarClear(Transform star)
        {
            star.localScale = Vector3.zero;
            return star.DOScale(Vector3.one, s_Config.StarClearTime).SetEase(s_Config.StarClearCurve);
        }
    }
}
