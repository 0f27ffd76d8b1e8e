using System.Collections.Generic;
using UnityEngine;

namespace DORLAVIA
{
    /// <summary>
    /// Hands out levels in random order without repeats until all have been played.
    /// </summary>
    [CreateAssetMenu(menuName = "Level/List Levels Balls 100")]
    public class ListLevelBalls100 : ScriptableObject
    {
        public LevelData[] allLevels;
        private List<int> m_ListID = new List<int>();

        public LevelData GetRandom()
        {
            // Refills the pool when it is empty; with no levels, the lookup below throws.
            if (m_ListID.Count == 0)
            {
                for (int i = 0; i < allLevels.Length; i++)
                {
                    m_ListID.Add(i);
                }
            }

            else if (m_ListID.Count == 1)
            {
                // The last level of the pool is handed out, and the pool is refilled with the
                // others, so no level comes twice in a row.
                var single = m_ListID[0];
                m_ListID.Clear();
                for (int i = 0; i < allLevels.Length; i++)
                {
                    if (i == single)
                        continue;

                    m_ListID.Add(i);
                }
                return allLevels[single];
            }

            var id = Random.Range(0, m_ListID.Count);
            var idRemove = m_ListID[id];
            m_ListID.RemoveAt(id);

            return allLevels[idRemove];
        }
    }
}
