/*
 * Holds the player's currency, skill counts, ad and purchase flags, ball unlocks, and reward and
 * daily timers. Clone copies these values from another instance, ResetAll sets starting values,
 * and ClaimReward adds an amount to the counter that matches the reward type.
 */
namespace DORLAVIA
{
    using UnityEngine;
    using DORLAVIA;

    public class UserData : ScriptableObject
    {
        public int Ruby;

        public bool IsNoAds;

        public int LightningSkillCount;
        public int AddBallSkillCount;
        public int UndoSkillCount;
        /// <summary>
        /// The initializer can use REWARD_COUNT_MAX, declared below, because it is a compile-time
        /// constant.
        /// </summary>
        public int RewardVideoCount = REWARD_COUNT_MAX;

        public bool IsSound;

        public int BallIndex;
        public bool[] IsUnlockBalls;

        public bool IsBoughtStarter;

        public bool IsBoughtAnyIap;

        /// <summary>
        /// Unity's serializer does not store nullable DateTime fields, so these two values are not
        /// saved as part of the asset.
        /// </summary>
        public System.DateTime? LastTimeCheckReward;
        public System.DateTime? LastTimeCheckDaily;

        public int DailySetId;
        public int DailyDay;

        private const int REWARD_COUNT_MAX = 5;

        public void Clone(UserData data)
        {
            Ruby = data.Ruby;

            IsNoAds = data.IsNoAds;

            LightningSkillCount = data.LightningSkillCount;
            AddBallSkillCount = data.AddBallSkillCount;
            UndoSkillCount = data.UndoSkillCount;

            IsSound = data.IsSound;

            BallIndex = data.BallIndex;

            // Assigning the array shares the same array object, so later changes made through
            // either instance show in both.
            IsUnlockBalls = data.IsUnlockBalls;

            IsBoughtStarter = data.IsBoughtStarter;

            IsBoughtAnyIap = data.IsBoughtAnyIap;

            RewardVideoCount = data.RewardVideoCount;

            LastTimeCheckReward = data.LastTimeCheckReward;
            LastTimeCheckDaily = data.LastTimeCheckDaily;

            DailyDay = data.DailyDay;
            DailySetId = data.DailySetId;
        }

        public void ResetAll()
        {
            Ruby = 100;

            IsNoAds = false;

            LightningSkillCount = 3;
            AddBallSkillCount = 3;
            UndoSkillCount = 3;

            IsSound = true;

            BallIndex = 0;

            // Unlocks only ball 0. IsUnlockBalls must hold at least one element here.
            for (int i = 0; i < IsUnlockBalls.Length; i++)
            {
                IsUnlockBalls[i] = false;
            }
            IsUnlockBalls[0] = true;

            IsBoughtStarter = false;

            IsBoughtAnyIap = false;

            // Restores the reward video count to its maximum, the same value ResetRewardCount
            // sets.
            RewardVideoCount = REWARD_COUNT_MAX;

            LastTimeCheckReward = default(System.DateTime?);
            LastTimeCheckDaily = default(System.DateTime?);
            DailyDay = 0;
            DailySetId = 0;
        }

        public void ResetRewardCount()
        {
            RewardVideoCount = REWARD_COUNT_MAX;
        }

        public void ClaimReward(RewardType reward, int amount)
        {
            // Any RewardType without a case here leaves the data unchanged.
            switch(reward)
            {
                case RewardType.AddBall:
                    AddBallSkillCount += amount; 
                    break;
                case RewardType.Ruby:
                    Ruby += amount;
                    break;
                case RewardType.Lightning:
                    LightningSkillCount += amount;
                    break;
                case RewardType.Undo:
                    UndoSkillCount += amount;
                    break;
            }
        }
    }
}
