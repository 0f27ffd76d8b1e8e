/*
 * Holds timing and DOTween easing values for a move-down effect.
 */
namespace DORLAVIA
{
    using UnityEngine;
    using DG.Tweening;
    public class MoveDownEffectConfig : ScriptableObject
    {
        public float Time;
        public Ease EaseType;
        public float TimeWaitDown;
    }
}
