/*
 * Holds the state of one add-ball obstacle: its object, a clone that the constructor hides until
 * AddBallEffectGroup shows and moves it, the clone's destination and later start position, an
 * activation flag and the current tween.
 */
using DG.Tweening;
using UnityEngine;

namespace DORLAVIA
{
    public class AddBallComponent
    {
        public Vector3 DesPos;
        public GameObject Obj;
        public GameObject CloneObj;
        public bool IsActivated;
        public Vector3 NextStartPos;
        public Tween CurrentTween;

        public AddBallComponent(GameObject obj, GameObject cloneObj, Vector3 desPos)
        {
            Obj = obj;
            DesPos = desPos;
            CloneObj = cloneObj;
            CloneObj.SetActive(false);
            IsActivated = false;
        }
    }
}
