/*
 * Holds one purchase item: id, name and price, integer amounts of four goods and two flags.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace DORLAVIA
{
    public class IapItem : ScriptableObject
    {
        public string Id;
        public string Name;
        public int Ruby;
        public int Lightning;
        public int AddBall;
        public int Undo;
        public float Price;
        public bool RemoveAds;
        public bool IsStarterPack;
    }
}
