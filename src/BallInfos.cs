/*
 * Holds a serialized array of ball entries, each pairing speed, size, count and skill with a price
 * and a sprite.
 */
using UnityEngine;

namespace DORLAVIA
{
    public class BallInfos : ScriptableObject
    {
        public BallInfo[] BallInfo;
    }

    [System.Serializable]
    public class BallInfo
    {
        public float Speed;
        public float Size;
        public int BallCount;
        public string Skill;
        public int Price;
        public Sprite Sprite;
    }
}
