/*
 * Picks one treasure reward by weighted random choice and caches it. GetCurrentReward draws only
 * if nothing is cached yet, then returns the same reward until RandomReward is called again. The
 * choice walks cumulative Ratio weights in the same way as RewardData.
 */
namespace DORLAVIA
{
    using UnityEngine;

    public class TreasureRewardData : ScriptableObject
    {
        public RewardWithRatio[] Rewards;

        /// <summary>
        /// Private and not serialized by Unity, so the cached choice lasts only as long as the
        /// loaded instance.
        /// </summary>
        private RewardWithRatio m_CurrentReward;

        private float TotalRate
        {
            get
            {
                var total = 0f;
                if(Rewards.Length > 0)
                {
                    for (int i = 0; i < Rewards.Length; i++)
                    {
                        total += Rewards[i].Ratio;
                    }
                } else
                {
                    total = 100f;
                }

                return total;


            }
        }


        public void RandomReward()
        {
            var index = 0;

            // Float Random.Range includes TotalRate itself. That edge value matches no half-open
            // interval and is caught by the check further down.
            var rand = Random.Range(0f, TotalRate);
            Debug.Log("rand:" + rand);
            var startNum = 0f;
            var curNum = 0f;
            for (int i = 0; i < Rewards.Length; i++)
            {
                curNum += Rewards[i].Ratio;
                if(rand < curNum && rand >= startNum)
                {
                    index = i;
                    break;
                }
                // Sends rand equal to TotalRate to the last reward. With weights 60 and 40, a rand
                // of 100 picks index 1.
                if(rand >= TotalRate)
                {
                    index = Rewards.Length - 1;
                    break;
                }
                startNum = curNum;
            }
            
            Debug.Log("index:" + index);
            m_CurrentReward = Rewards[index];
        }

        public RewardWithRatio GetCurrentReward()
        {
            if (m_CurrentReward == null)
            {
                RandomReward();
            }
            return m_CurrentReward;
        }
    }
}
