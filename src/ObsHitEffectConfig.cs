/*
 * Holds a target scale, a duration and a shadow fade value for an obstacle-hit effect.
 */
namespace DORLAVIA
{
    using UnityEngine;

    [CreateAssetMenu(menuName = "Config/ObsHitEffect")]
    public class ObsHitEffectConfig : ScriptableObject
    {
        public float DesScale;

        public float Time;

        public float FadeShadow;
    }
}
