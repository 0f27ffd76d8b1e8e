/*
 * Editor-created asset with a time value and two laser prefabs, LaserH and LaserV.
 */
using UnityEngine;

namespace DORLAVIA
{
    [CreateAssetMenu(menuName = "Config/LaserEffect")]
    public class LaserEffectConfig : ScriptableObject
    {
        public float Time;
        public GameObject LaserH;
        public GameObject LaserV;
    }
}
