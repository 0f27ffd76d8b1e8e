/*
 * Settings for building random levels from patterns: counts and limits, star points, a sequence of
 * pattern difficulties, Vector2Int tables for easy, medium and hard groups, and named entries
 * pairing a LevelData with pattern numbers.
 */
using UnityEngine;

namespace DORLAVIA
{
    [CreateAssetMenu(menuName ="Level/Pattern Dictionary")]
    public class RandomLevelConfig : ScriptableObject
    {
        public bool IsKeepLastRandomResult;
        public int LimitInGroup;
        public int LimitUsedOfGroup;
        public int MaxNumberMapGenerate;
        public int LevelIndexStartFrom;

        public int StartRowId;
        
        public int PointStar2;
        public int PointStar3;

        public PatternDifficult[] MapStructure; // lv map for easy, medium, hard

        public Vector2Int[] CountUsedGroupEasy;
        public Vector2Int[] CountUsedGroupMedium;
        public Vector2Int[] CountUsedGroupHard;

        public RandomLevelData[] RandomLevels;
    }

    [System.Serializable]
    public class RandomLevelData
    {
        public string Name;

        public LevelData Level;

        public int[] PatternsMap;
    }
}
