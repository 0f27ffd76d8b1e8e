// Stand-in for DOTween's shortcut extensions (ShortcutExtensions on Transform, ShortcutExtensions43 on SpriteRenderer,
// ShortcutExtensions46 on RectTransform and the UI graphics): each makes a Tweener from the current value, read when
// the tween starts, to endValue.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// Unlike DOTween, whose DOMove, DOMoveX, DOMoveY, DOLocalMove and DOAnchorPos shortcuts
        /// take an optional snapping flag that rounds the tweened values to whole numbers, these
        /// stubs have no such parameter, so values are never snapped.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.position;
                return e => target.position = from + (endValue - from) * e;
            });
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.position.x;
                return e =>
                {
                    Vector3 p = target.position;
                    p.x = from + (endValue - from) * e;
                    target.position = p;
                };
            });
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.position.y;
                return e =>
                {
                    Vector3 p = target.position;
                    p.y = from + (endValue - from) * e;
                    target.position = p;
                };
            });
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localPosition;
                return e => target.localPosition = from + (endValue - from) * e;
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return e => target.localScale = from + (endValue - from) * e;
            });
        }

        /// <summary>Tweens the alpha of a colour read and written through get/set.</summary>
        internal static Tweener Fade(object target, Func<Color> get, Action<Color> set, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = get().a;
                return e =>
                {
                    Color c = get();
                    c.a = from + (endValue - from) * e;
                    set(c);
                };
            });
        }
    }

    public static class ShortcutExtensions43
    {
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return ShortcutExtensions.Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }
    }

    public static class ShortcutExtensions46
    {
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector2 from = target.anchoredPosition;
                return e => target.anchoredPosition = from + (endValue - from) * e;
            });
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.anchoredPosition.x;
                return e =>
                {
                    Vector2 p = target.anchoredPosition;
                    p.x = from + (endValue - from) * e;
                    target.anchoredPosition = p;
                };
            });
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.anchoredPosition.y;
                return e =>
                {
                    Vector2 p = target.anchoredPosition;
                    p.y = from + (endValue - from) * e;
                    target.anchoredPosition = p;
                };
            });
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return ShortcutExtensions.Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            return ShortcutExtensions.Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }
    }
}
