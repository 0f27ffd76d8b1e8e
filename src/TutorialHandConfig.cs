/*
 * Holds tuning values for the tutorial hand: two scales and two x positions, each with a DOTween
 * duration and easing, plus vertical positions and the two prompt texts. A second group keeps
 * curve-based settings.
 */
namespace DORLAVIA
{
    using UnityEngine;
    using DG.Tweening;

    public class TutorialHandConfig : ScriptableObject
    {
        public Vector3 scale1;
        public Vector3 scale2;
        public float  scaleTime;
        public Ease scaleEase;

        public float x1;
        public float x2;
        public float moveTime;
        public Ease moveEase;

        public float handPosY;
        public float textTouchPosY;

        [TextArea]
        public string strTouchHold;
        [TextArea]
        public string strReleaseShoot;

        /// <summary>
        /// Header only adds a label that groups the following fields in the Inspector.
        /// </summary>
        [Header("Old Tutorial")]
        public AnimationCurve scaleAnimCurve;
        public AnimationCurve moveAnimCurve;

        public Vector3 scaleBig;
        public float   scaleToBigTime;
        public float   moveHandTime;

    }
}
