/*
 * Serializable settings for one daily mission, matched by KeyName through
 * IDailyMissionService.SetConfig.
 */
using System;

namespace Root
{
    [Serializable]
    public class DailyMissionConfig
    {
        public string KeyName;
        public int ConditionValue;
        public int RewardEarn;
        public int SkipCost;
        public bool IsCanSkip;
    }
}
