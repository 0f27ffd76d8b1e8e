/*
 * Stores one DOTween tweener per object in MapTween and kills them one at a time or all together.
 * It also fades an obstacle in from transparent.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace DORLAVIA
{
    public class TweenSystem
    {
        public TweenSystem()
        {
        }
        /// <summary>
        /// Adds or replaces the stored tween. A replaced tween is not killed here.
        /// </summary>
        public void SetTween(int objID, Tweener tween)
        {
            if(Components.MapTween.IsContain(objID))
            {
                Components.MapTween.Get(objID).Value = tween;
            }
            else
            {
                Components.MapTween.Add(objID, new TweenComponent(tween));
            }
        }
        /// <summary>
        /// The entry is removed even when the tween is not playing. Only a playing tween is killed,
        /// with complete set to true so it jumps to its end value.
        /// </summary>
        public void KillTween(int objID)
        {
            if (Components.MapTween.IsContain(objID))
            {
                Tweener tween = Components.MapTween.Get(objID).Value;
                Components.MapTween.Remove(objID);
                if (tween.IsPlaying())
                {
                    tween.Kill(true);
                }
            }
        }
        public void KillAllTween()
        {
            int[] arr = Components.MapTween.GetArrayObjID();
            foreach (int objID in arr)
            {
                Tweener tween = Components.MapTween.Get(objID).Value;
                Components.MapTween.Remove(objID);
                if (tween.IsPlaying())
                {
                    tween.Kill(true);
                }
            }
        }
        /// <summary>
        /// For hit-point obstacles, the number text fades in, and then the root SpriteRenderer
        /// fades too, because the child search is skipped. For other obstacles, the first active
        /// child with a SpriteRenderer, searched from the last child backwards, is faded. If none
        /// is found, the root's renderer is used, so one must exist.
        /// </summary>
        public void TweenFadeIn(int objID, float time, Ease ease)
        {
            Transform tf = Components.MapTransform.Get(objID).Value;
            SpriteRenderer renderer = null;
            if (Components.MapHitPoint.IsContain(objID))
            {
                UITextComponent uiTextComp = Components.MapText.Get(objID);
                Color c = uiTextComp.Value.color;
                c.a = 0;
                uiTextComp.Value.color = c;
                uiTextComp.Value.DOFade(1, time)
                    .SetEase(ease);
            }
            else
            {
                int childCount = tf.childCount;
                for (int i = childCount - 1; i >= 0; i--)
                {
                    Transform sub = tf.GetChild(i);
                    if (sub.gameObject.activeSelf)
                    {
                        SpriteRenderer childRenderer = sub.gameObject.GetComponent<SpriteRenderer>();
                        if (childRenderer != null)
                        {
                            renderer = childRenderer;
                            break;
                        }
                    }
                }
            }
            if (renderer == null)
            {
                renderer = tf.gameObject.GetComponent<SpriteRenderer>();
            }
            Color rc = renderer.color;
            rc.a = 0;
            renderer.color = rc;
            renderer.DOFade(1, time)
                .SetEase(ease);
        }
    }
}
