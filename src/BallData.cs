/*
 * Editor-created asset holding ball prefab, collision, count and motion settings.
 */
using UnityEngine;

namespace DORLAVIA
{
    [CreateAssetMenu(menuName = "Game/BallData")]
    public class BallData : ScriptableObject
    {
        public GameObject Prefab;
        public LayerMask CollideLayer;
        public int NumberBalls;
        public int NumberBallsBonus;
        public int NumberBallsSkill;
        public int NumberBallLineDown;
        public float Speed;
        public float SpeedX;
        public float Radius;
        public int TickDist2Balls;
        public int FixedUpdateRate;
        /// <summary>
        /// Hidden from the Inspector; a value set during play is seen by every user of this shared
        /// asset.
        /// </summary>
        [HideInInspector] public bool IsLockShoot;
    }
}
