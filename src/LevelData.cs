/*
 * Holds a level's score thresholds for two and three stars and its obstacle entries.
 */
using UnityEngine;

namespace DORLAVIA
{
    [CreateAssetMenu(menuName = "Level/LevelData")]
    public class LevelData : ScriptableObject
    {
        [Header("Score Collect Star Data")] public int Star2Score;
        public int Star3Score;

        [Header("Obstacle Data")] public ObstacleData[] ObsData;
    }
}
