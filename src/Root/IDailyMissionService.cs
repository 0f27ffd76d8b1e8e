/*
 * Tracks daily mission progress by key name against the configs given to SetConfig, which hold
 * each mission's condition value, reward and skip cost. SaveData persists that progress, and
 * GetSecondsRemainTime returns an unsigned count of seconds.
 */
namespace Root
{
    public interface IDailyMissionService
    {
        void SetConfig(DailyMissionConfig[] configs);

        int GetValue(string keyName);

        int GetConditionValue(string keyName);

        bool IsClaimedReward(string keyName);

        void SaveData();

        void ClaimReward(string keyName);

        void AddValue(string keyName, int value);

        void SetValue(string keyName, int value);

        void SetValueIfHigher(string keyName, int value);

        bool IsProgressDone(string keyName);

        int GetReward(string keyName);

        int GetSkipCost(string keyName);

        bool IsCanSkip(string keyName);

        bool IsRewardUnClaim(string keyName);

        uint GetSecondsRemainTime();
    }
}
