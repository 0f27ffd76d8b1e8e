/*
 * Editor-created asset of settings for a line of preview balls: prefab, collision layers, counts,
 * spacing and start-position options.
 */
using UnityEngine;

namespace DORLAVIA
{
    [CreateAssetMenu(menuName = "Game/BallLinePreviewData")]
    public class BallLinePreviewData : ScriptableObject
    {
        public GameObject Prefab;
        public bool IsCollideAll;
        public LayerMask CollideLayerWall;
        public LayerMask CollideLayerAll;
        public int NumberBalls;
        public float AngleMin;
        public float Distance2Balls;
        public bool IsRandomStartPos;
        public int BallsAfterReflect;
    }
}
