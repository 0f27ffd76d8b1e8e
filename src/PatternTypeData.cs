/*
 * Asset for one obstacle pattern: difficulty, width, height and obstacle entries, with an Id
 * hidden from the Inspector.
 */
using UnityEngine;

namespace DORLAVIA
{
    [CreateAssetMenu(menuName = "Level/PatternTypeData")]
    public class PatternTypeData : ScriptableObject
    {
        [HideInInspector] public int Id;
        public PatternDifficult Difficult; //Level

        public int Width;
        public int Height;

        public ObstacleData[] ObsData;
    }
}
