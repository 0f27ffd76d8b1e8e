/*
 * Holds hole data. For a black hole, DesPos is the white hole's position and LoopDirect is the
 * unit vector from the white hole to the black hole.
 */
using UnityEngine;

namespace DORLAVIA
{
    public class HoleComponent
    {
        public Vector3 DesPos;
        public bool IsBlackHole;
        public GameObject ObjFX;
        public Vector3 LoopDirect;

        public HoleComponent(bool isBlackHole, Transform whiteHoleTrans, Transform blackHoleTrans)
        {
            IsBlackHole = isBlackHole;
            // For a hole that is not black, neither transform is read, so both may be null, and
            // DesPos and LoopDirect stay zero.
            if (isBlackHole)
            {
                DesPos = whiteHoleTrans.position;
                LoopDirect = (blackHoleTrans.position - whiteHoleTrans.position).normalized;
            }
        }
    }

}
