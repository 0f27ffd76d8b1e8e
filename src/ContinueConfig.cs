/*
 * Holds a wait time and an array of titled, priced text entries, plus a Count hidden from the
 * Inspector.
 */
using UnityEngine;

namespace DORLAVIA
{
    public class ContinueConfig : ScriptableObject
    {
        public float TimeWait;

        public ContinueContent[] Contents;

        [HideInInspector] public int Count;
    }

    [System.Serializable]
    public class ContinueContent
    {
        public string Title;
        public string Content;
        public int Price;
    }
}
