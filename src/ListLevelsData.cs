/*
 * Stores each level's unlock and star state, loads level assets from Resources when first asked
 * for, and keeps the selected level in currentIndex. GetCurrent, GetNext, SetStarCurrentLevel,
 * SetUnlockNextLevel and SetPlayNext all work from currentIndex, and SetPlayNext is the one that
 * moves it forward. InitLevelStates has to run before any method that clamps against
 * levelStates.Length, since those methods index into that array. Loaded level assets are cached by
 * index, so each index is loaded at most once per instance.
 */
namespace DORLAVIA
{
    using System.Collections.Generic;
    using UnityEngine;

    [CreateAssetMenu(menuName = "Level/ListLevelsData")]
    public class ListLevelsData : ScriptableObject
    {
        public EventController eventControl;
        public int currentIndex;

        public bool isUnlockAll;
        public GameProgressData gameProgress;
        public LevelState[] levelStates;

        /// <summary>
        /// Cache keyed by zero-based index. A null load result is stored as well, so ContainsKey is
        /// then true and a missing asset is not loaded again.
        /// </summary>
        private Dictionary<int, LevelData> m_LoadedLevel = new Dictionary<int, LevelData>();

        public LevelData GetCurrent()
        {
            return GetAtIndex(currentIndex);
        }

        public void SetLastPlayIndex()
        {
            gameProgress.LastPlayLevel = currentIndex;
        }

        /// <summary>
        /// Thresholds are checked from the highest down. With Star3Score 500 and Star2Score 300, a
        /// score of 450 gives 2, 500 gives 3 and 0 gives 1, so the result is never below one star.
        /// </summary>
        public int GetStarFromScore(LevelData level, int score)
        {
            if (score >= level.Star3Score)
                return 3;

            if (score >= level.Star2Score)
                return 2;

            return 1;
        }

        private LevelData GetAtIndex(int index)
        {
            if(!m_LoadedLevel.ContainsKey(index))
            {
                // Asset names are one-based, so index 0 loads "Level-2/Level 1". This method does
                // not clamp the index.
                m_LoadedLevel[index] = Resources.Load<LevelData>(string.Format("Level-2/Level {0}", ((index + 1))));
            }
            return m_LoadedLevel[index];
        }

        public LevelData GetNext()
        {
            var index = currentIndex + 1;
            // Clamped to the last state, so on the final level GetNext returns that same final
            // level.
            index = MathHelper.ClampInt(index, 0, levelStates.Length - 1);

            return GetAtIndex(index);
        }

        public void SetStarCurrentLevel(int star)
        {
            SetLevelStar(currentIndex, star);
        }

        public void SetUnlockNextLevel()
        {
            int levelIndex = currentIndex + 1;
            levelIndex = MathHelper.ClampInt(levelIndex, 0, levelStates.Length - 1);
            SetLevelUnlock(levelIndex);
            // BestPassLevel only ever rises: with a best of 7, unlocking index 3 leaves it at 7.
            gameProgress.BestPassLevel = Mathf.Max(levelIndex, gameProgress.BestPassLevel);
        }

        public void SetPlayNext()
        {
            currentIndex = currentIndex + 1;
            currentIndex = MathHelper.ClampInt(currentIndex, 0, levelStates.Length - 1);
        }

        public void InitLevelStates(LevelState[] oldData)
        {
            // The count of level assets in the folder sets the length of levelStates, whatever the
            // length of the saved data.
            var levelData = Resources.LoadAll<LevelData>("Level-2");

            if (oldData == null)
            {
                levelStates = new LevelState[levelData.Length];
                for (int i = 0; i < levelStates.Length; i++)
                {
                    levelStates[i] = new LevelState();
                }
                // New progress starts with only the first level unlocked.
                levelStates[0].IsUnlock = true;
            }
            else
            {
                levelStates = new LevelState[levelData.Length];
                for (int i = 0; i < levelStates.Length; i++)
                {
                    // Saved states are reused in order as the same objects. Levels past the saved
                    // length get fresh default states, and saved entries beyond the asset count
                    // are dropped.
                    if (i < oldData.Length)
                        levelStates[i] = oldData[i];
                    else
                        levelStates[i] = new LevelState();
                }
            }

        }

        public void CheckUnlockAll()
        {
            // Does nothing unless isUnlockAll is set, and it never locks a level again.
            if (isUnlockAll)
            {
                for (int i = 0; i < levelStates.Length; i++)
                {
                    levelStates[i].IsUnlock = true;
                }
            }
        }

        public void SetLevelStar(int levelIndex, int star)
        {
            levelIndex = MathHelper.ClampInt(levelIndex, 0, levelStates.Length - 1);
            // Recording stars also unlocks the level, and the stored star count only goes up.
            levelStates[levelIndex].IsUnlock = true;
            if(star > levelStates[levelIndex].Star)
            {
                levelStates[levelIndex].Star = star;
            }
        }

        public void SetLevelUnlock(int levelIndex)
        {
            levelIndex = MathHelper.ClampInt(levelIndex, 0, levelStates.Length - 1);
            levelStates[levelIndex].IsUnlock = true;
        }
    }

    [System.Serializable]
    public class LevelState
    {
        public bool IsUnlock;
        public int Star;
    }
}
