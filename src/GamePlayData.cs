/*
 * Asset holding a single start Y position value.
 */
using UnityEngine;

namespace DORLAVIA
{
    public class GamePlayData : ScriptableObject
    {
        public float StartPosY;
    }
}
