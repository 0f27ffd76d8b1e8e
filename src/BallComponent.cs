/*
 * Holds one ball's direction, positions, delay and stop flags, tick count, renderer and the ID of
 * the last object it hit, which starts at 0; the constructor leaves Position, Position0 and
 * TickStart at zero.
 */
using UnityEngine;

namespace DORLAVIA
{
    public class BallComponent
    {
        public Vector3 Direct;
        public Vector3 Position;
        public Vector3 Position0;
        public bool IsDelay;
        public bool IsStop;
        public int LastHitObjID;
        public int TickStart;
        public SpriteRenderer Renderer;

        public BallComponent(Vector3 direct, bool isDelay, bool isStop, SpriteRenderer renderer)
        {
            Direct = direct;
            IsDelay = isDelay;
            IsStop = isStop;
            LastHitObjID = 0;
            Renderer = renderer;
        }
    }
}
