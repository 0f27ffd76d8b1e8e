/*
 * Holds a test flag and sets of rewards, each set an array of Reward entries.
 */
using UnityEngine;

namespace DORLAVIA
{
    public class DailyRewardData : ScriptableObject
    {
        public bool IsTestDaily;

        public DailySet[] DailySets;
    }

    [System.Serializable]
    public class DailySet
    {
        public Reward[] Rewards;
    }
}
