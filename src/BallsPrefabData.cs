/*
 * Editor-created asset bundling the ball and preview prefabs with the ball sprites and a current
 * sprite.
 */
using UnityEngine;

namespace DORLAVIA
{
    [CreateAssetMenu(menuName = "Game/Balls Prefab Data")]
    public class BallsPrefabData : ScriptableObject
    {
        public Sprite currentSprite;
        public Sprite[] ballSprites;
        public GameObject ballPrefab;
        public GameObject ballPreviewPrefab;
    }
}
