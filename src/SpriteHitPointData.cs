/*
 * Holds an array of sprites, referenced from hit-point obstacle settings.
 */
namespace DORLAVIA
{
    using UnityEngine;

    [CreateAssetMenu(menuName = "Game/Sprite HP Data")]
    public class SpriteHitPointData : ScriptableObject
    {
        public Sprite[] sprites;
    }
}
