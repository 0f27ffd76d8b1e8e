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
                // With one id left, that last level is dropped and the rest are refilled, so the
                // same level never comes up twice in a row. For example, with 3 levels and {2}
                // left, the pool becomes {0, 1}.
                var single = m_ListID[0];
                m_ListID.Clear();
                for (int i = 0; i < allLevels.Length; i++)
                {
                    if (i == single)
                        continue;

                    m_ListID.Add(i);
                }
            }

            var id = Random.Range(0, m_ListID.Count);
            var idRemove = m_ListID[id];
            m_ListID.RemoveAt(id);

            return allLevels[idRemove];
        }
    }
}
