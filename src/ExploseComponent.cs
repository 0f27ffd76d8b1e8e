/*
 * Holds one obstacle's explosion visuals: up to three optional effect objects with their
 * transforms, a tweener slot for each, a scale, a LaserType and two FX objects. The constructor
 * sets only the objects, their transforms and the type; the tweeners, Scale and FX fields stay
 * null or zero until other code assigns them.
 */
using DG.Tweening;
using CyrorenGame.Core;
using UnityEngine;

namespace DORLAVIA
{
    public class ExploseComponent
    {
        public GameObject ObjV;
        public GameObject ObjH;
        public GameObject ObjA;
        public Transform TransV;
        public Transform TransH;
        public Transform TransA;
        public Tweener TweenV;
        public Tweener TweenH;
        public Tweener TweenA;
        public Vector2 Scale;
        public LaserType Type;
        public GameObject ObjFX;
        public GameObject ObjIdleFX;

        public ExploseComponent(GameObject objExploseV, GameObject objExploseH, GameObject objExploseA, LaserType type)
        {
            ObjH = objExploseH;
            ObjV = objExploseV;
            ObjA = objExploseA;
            // Any of the three effect objects may be null, and its transform then stays null as
            // well.
            if (ObjH != null)
            {
                TransH = ObjH.transform;
            }
            if (ObjV != null)
            {
                TransV = ObjV.transform;
            }
            if (ObjA != null)
            {
                TransA = ObjA.transform;
            }
            Type = type;
        }
    }
}
