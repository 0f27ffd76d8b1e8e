/*
 * Tracks progress toward a reward chosen at random by weight, with the state kept in the
 * GameProgressData passed to Init. UpdateRewardProgress turns a game result into points using a
 * table for each mode and adds them to CurrentRewardScore. Once that score reaches MaxScore,
 * IsCanCollectReward returns true. ResetProgress sets the score to zero and draws a new reward
 * index. The getters return defaults before Init is called, but ResetProgress and
 * UpdateRewardProgress write through ProgressData and need Init first.
 */
namespace DORLAVIA
{
    using UnityEngine;
    using DORLAVIA;


    public class RewardData : ScriptableObject
    {
        public int MaxScore;
        public RewardWithRatio[] Rewards;
        /// <summary>
        /// Private and set only by Init. It is the shared store for the reward index and score.
        /// </summary>
        private GameProgressData ProgressData;

        /// <summary>
        /// Sum of all Ratio weights, and 100 when there are no rewards. With weights 50, 30 and 20
        /// the total is 100.
        /// </summary>
        private float TotalRate
        {
            get
            {
                var total = 0f;
                if (Rewards.Length > 0)
                {
                    for (int i = 0; i < Rewards.Length; i++)
                    {
                        total += Rewards[i].Ratio;
                    }
                }
                else
                {
                    total = 100f;
                }
                return total;
            }
        }

        public Reward CurrentReward
        {
            get
            {
                if(ProgressData != null)
                {
                    // Returns the entry whose index RandomReward last stored in the progress data.
                    return Rewards[ProgressData.CurrentRewardIndex];
                }
                return Rewards[0];
            }
        }

        public int CurrentScore
        {
            get
            {
                if(ProgressData != null)
                {
                    return ProgressData.CurrentRewardScore;
                }
                return 0;
            }
        }

        public float Progress
        {
            get
            {
                if (ProgressData != null)
                {
                    // Multiplying by 1f forces float division, since integer division would give 0
                    // below MaxScore. A score of 150 with MaxScore 200 gives 0.75.
                    return 1f * ProgressData.CurrentRewardScore / MaxScore;
                }
                return 0;
            }
        }

        public void Init(GameProgressData progressData)
        {
            ProgressData = progressData;
        }

        private void RandomReward()
        {
            var index = 0;
            // The float Random.Range can return its maximum, so rand may equal TotalRate. The
            // second check below then picks the last reward. With weights 50, 30 and 20 and rand
            // 65, index 0 misses [0,50) and index 1 hits [50,80), so index 1 is chosen.
            var rand = Random.Range(0f, TotalRate);
            var startNum = 0f;
            var curNum = 0f;
            for (int i = 0; i < Rewards.Length; i++)
            {
                curNum += Rewards[i].Ratio;
                if (rand < curNum && rand >= startNum)
                {
                    index = i;
                    break;
                }
                if (rand >= TotalRate)
                {
                    index = Rewards.Length - 1;
                    break;
                }
                startNum = curNum;
            }

            // Writes the chosen index into the shared progress data, which is what CurrentReward
            // reads.
            ProgressData.CurrentRewardIndex = index;
        }

        public void ResetProgress()
        {
            ProgressData.CurrentRewardScore = 0;
            RandomReward();
        }

        /// <summary>
        /// Classic and Level each have their own table, and every other mode falls through to the
        /// 100-balls table.
        /// </summary>
        public void UpdateRewardProgress(Mode mode, int value)
        {
            var add = 0;
            if (mode == Mode.Classic)
            {
                add = GetScoreAddClassic(value);
            }
            else if(mode == Mode.Level)
            {
                add = GetScoreAddLevel(value);
            }
            else
            {
                add = GetScoreAdd100Balls(value);
            }
            ProgressData.CurrentRewardScore += add;
        }

        public bool IsCanCollectReward()
        {
            return Progress >= 1;
        }

        /// <summary>
        /// A value of 55 falls in [40,80) and adds 20. Below 20 adds nothing, and 100 or more adds
        /// 40.
        /// </summary>
        private int GetScoreAddClassic(int value)
        {
            var add = 0;
            if (value < 20)
            {
                add = 0;
            }
            else if (value < 40)
            {
                add = 10;
            }
            else if (value < 80)
            {
                add = 20;
            }
            else if (value < 100)
            {
                add = 30;
            }
            else
            {
                add = 40;
            }
            Debug.Log(add);
            return add;
        }

        /// <summary>
        /// A value of 12000 falls in [10000,15000) and adds 20. Below 5000 adds nothing.
        /// </summary>
        private int GetScoreAdd100Balls(int value)
        {
            var add = 0;
            if (value < 5000)
            {
                add = 0;
            }
            else if (value < 10000)
            {
                add = 10;
            }
            else if (value < 15000)
            {
                add = 20;
            }
            else
            {
                add = 30;
            }
            return add;
        }

        /// <summary>
        /// Values 1, 2, and 3 or more add 10, 20 and 30. Anything below 1 adds nothing.
        /// </summary>
        private int GetScoreAddLevel(int value)
        {
            var add = 0;
            if (value < 1)
            {
                add = 0;
            }
            else if (value < 2)
            {
                add = 10;
            }
            else if (value < 3)
            {
                add = 20;
            }
            else
            {
                add = 30;
            }
            return add;
        }
    }

    [System.Serializable]
    public class Reward
    {
        public RewardType type;
        public int Amount;
    }

    [System.Serializable]
    public class RewardWithRatio : Reward
    {
        public float Ratio;
    }
}
