/*
 * Runs the once-per-calendar-day reward: it asks a time server for the current time, compares the
 * date with the last stored check, and shows one of two panels chosen by an A/B value. Progress
 * lives in UserData as a reward-set index and a day index from 0 to 6; after the seventh day a new
 * random set is picked. The plain panel grants the reward as soon as it opens, while the ad panel
 * waits for the player to claim or close and polls for a rewarded video to offer a bonus. A show
 * that falls during a game is deferred until the menu opens.
 */
using System;
using System.Collections;
using Archon.SwissArmyLib.Coroutines;
using Archon.SwissArmyLib.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace DORLAVIA
{
    public class DailyRewardController : MonoBehaviour, IEventBehaviour, IEventListener
    {
        [SerializeField] private GameObject m_DailyRewardPanel;

        [SerializeField] private GameObject m_DailyRewardPanelAds;

        [SerializeField] private UserData m_UserData;

        [SerializeField] private DailyRewardData m_DailyData;

        private DailyRewardUI[]        m_DailyUIs;

        /// <summary>
        /// Set on game start and cleared on CLICK_MENU; while true, any show only sets the pending
        /// flag.
        /// </summary>
        private bool       m_IsIngame;

        /// <summary>
        /// Pending-show flag; once the date check has passed and been stored, this flag is the only
        /// record that a reward is still owed.
        /// </summary>
        private bool       m_IsNeedShowDaily;
        private EventController m_EventController;

        private DailySet m_CurrentSet;

        private GameObject m_RewardLoadedObj;
        private GameObject m_RewardNotLoadedObj;

        private Text   m_BonusRewardRuby;
        private Button m_RewardBtn;
        private RectTransform m_RewardBtnRect;
        private Button m_ButtonGet1;
        private Button m_ButtonGet2;
        private Button m_CloseBtn;
        private Transform m_LoadingVideo;

        private int m_BonusRuby;
        /// <summary>
        /// Index of the day being offered, saved before DailyDay is advanced so a later claim still
        /// reads the right reward.
        /// </summary>
        private int m_ThisDayDaily;

        /// <summary>
        /// BetterCoroutines handles, kept so HIDE_DAILY_REWARD can stop the running coroutines.
        /// </summary>
        private int m_LoadingCorou;
        private int m_CheckingCorou;

        /// <summary>
        /// Set once the day's regular reward is granted on the ad panel; it makes closing just hide
        /// the panel instead of granting again.
        /// </summary>
        private bool m_IsNormalClaimed;

        private LightBtnEffect m_LightEffect;

        private Tween m_ButtonTween;
        private int         m_AB_Reward;
        /// <summary>
        /// Bound in BehaviourStart to ShowDailyReward or ShowDailyRewardAds, so callers never
        /// branch on the A/B value themselves.
        /// </summary>
        private Action      m_ShowDailyReward;

        public void OnEventRaise(GameEvent gameEvent, object sender, params object[] param)
        {
            switch (gameEvent)
            {
                case GameEvent.TEST_START_NEW:
                case GameEvent.FIRST_TIME_PLAY:
                    m_IsIngame = true;
                    break;
                case GameEvent.CLICK_MENU:
                    m_IsIngame = false;
                    // Leaving the game re-checks, which shows a deferred reward at once without a
                    // new time request.
                    CheckShowDailyReward();
                    break;
                case GameEvent.HIDE_DAILY_REWARD:
                    m_DailyRewardPanel.SetActive(false);
                    m_DailyRewardPanelAds.SetActive(false);
                    StopAllTween();
                    // Both coroutines must be stopped here; the spinner loop in IE_Loading never
                    // ends on its own.
                    BetterCoroutines.Stop(m_CheckingCorou);
                    BetterCoroutines.Stop(m_LoadingCorou);
                    break;
                case GameEvent.REWARD_DAILY_DONE:
                    // If the regular reward was already granted, REWARD_DAILY_DONE just hides the
                    // panel; otherwise it goes through OnClickClose, which grants the regular
                    // reward first.
                    if (m_IsNormalClaimed)
                    {
                        m_EventController.RaiseEvent(GameEvent.HIDE_DAILY_REWARD, this);
                    }
                    else
                    {
                        OnClickClose();
                    }

                    break;
            }
        }

        public void BehaviourStart(EventController eventController)
        {
            m_EventController = eventController;

            m_AB_Reward = ServicesManager.ABTest().GetValue("ABTestReward");
            
            // A value of 0 uses the plain panel and any other value the ad panel; the
            // DailyRewardUI list is taken from whichever panel is in use.
            if (m_AB_Reward == 0)
            {
                m_DailyUIs = m_DailyRewardPanel.GetComponentsInChildren<DailyRewardUI>();
                m_ShowDailyReward += ShowDailyReward;
            }
            else
            {
                m_DailyUIs = m_DailyRewardPanelAds.GetComponentsInChildren<DailyRewardUI>();
                m_ShowDailyReward += ShowDailyRewardAds;
            }

            // These child-index paths are resolved even when the plain panel is in use, so the ad
            // panel must keep this exact child order; reordering its children breaks the lookups.
            m_RewardLoadedObj = m_DailyRewardPanelAds.transform.GetChild(0).GetChild(2).gameObject;
            m_RewardNotLoadedObj = m_DailyRewardPanelAds.transform.GetChild(0).GetChild(3).gameObject;
            m_RewardBtn          = m_RewardLoadedObj.transform.GetChild(1).GetComponent<Button>();
            m_BonusRewardRuby    = m_RewardBtn.transform.GetChild(0).GetComponent<Text>();
            m_RewardBtnRect      = m_RewardBtn.GetComponent<RectTransform>();
            m_RewardBtn.onClick.AddListener(OnClickRewardBtn);

            m_ButtonGet1 = m_RewardLoadedObj.transform.GetChild(0).GetComponent<Button>();
            m_ButtonGet2 = m_RewardNotLoadedObj.transform.GetChild(0).GetComponent<Button>();

            m_LightEffect = m_RewardLoadedObj.transform.GetChild(1).GetChild(3).GetComponent<LightBtnEffect>();
            m_LightEffect.Init();
            
            m_ButtonGet1.onClick.AddListener(OnClickClaim);
            m_ButtonGet2.onClick.AddListener(OnClickClaim);

            m_LoadingVideo = m_RewardNotLoadedObj.transform.GetChild(1).GetChild(0);
            
            m_CloseBtn = m_DailyRewardPanelAds.transform.GetChild(0).GetChild(4).GetComponent<Button>();
            m_CloseBtn.onClick.AddListener(() =>
            {
                OnClickClose();
            });

            // Runs a first check at startup, before any game event can set m_IsIngame.
            CheckShowDailyReward();
        }

        void SetData()
        {
            // DailySetId must be a valid index into DailySets, and the set may not hold more
            // rewards than there are DailyRewardUI entries.
            m_CurrentSet = m_DailyData.DailySets[m_UserData.DailySetId];
            for (int i = 0; i < m_CurrentSet.Rewards.Length; i++)
            {
                bool isBig;
                // Only the final reward, and only if it is Ruby, is drawn large.
                if (i == m_CurrentSet.Rewards.Length - 1 && m_CurrentSet.Rewards[i].type == RewardType.Ruby)
                {
                    isBig = true;
                }
                else
                {
                    isBig = false;
                }

                // Days before the current DailyDay get true and the rest false; with DailyDay 2,
                // entries 0 and 1 get true.
                if (i < m_UserData.DailyDay)
                {
                    m_DailyUIs[i].SetData(m_CurrentSet.Rewards[i], true, isBig);
                }
                else
                {
                    m_DailyUIs[i].SetData(m_CurrentSet.Rewards[i], false, isBig);
                }
            }
        }

        void CheckShowDailyReward()
        {
            if (m_IsNeedShowDaily)
            {
                m_ShowDailyReward();
            }
            else
            {
                // If the request fails, nothing is shown and the last check time is kept, so the
                // next check tries again.
                ServicesManager.TimeServer().RequestTimeNow(result =>
                {
                    if (result)
                    {
                        DateTime timenow = ServicesManager.TimeServer().GetTimeNow();
                        if (m_DailyData.IsTestDaily)
                        {
                            // The test flag swaps the server time for the device clock.
                            timenow = DateTime.Now;
                        }

                        DateTime? lastTime = m_UserData.LastTimeCheckDaily;

                        if (lastTime != null)
                        {
                            // Only the calendar date counts: a check at 23:50 followed by one at
                            // 00:05 shows the reward, while two checks twelve hours apart on the
                            // same date do not.
                            if (lastTime.Value.Month != timenow.Month || lastTime.Value.Year != timenow.Year ||
                                lastTime.Value.Day   != timenow.Day)
                            {
                                m_ShowDailyReward();
                            }
                        }
                        else
                        {
                            m_ShowDailyReward();
                        }

                        // Stored after every successful request, including when the show is only
                        // deferred because a game is running.
                        m_UserData.LastTimeCheckDaily = timenow;
                    }
                });
            }
        }
        
        void ShowDailyReward()
        {
            if (m_IsIngame)
            {
                m_IsNeedShowDaily = true;
            }
            else
            {
                SetData();
                m_ThisDayDaily = m_UserData.DailyDay;
                // This variant grants the reward on opening; ClaimReward reads m_ThisDayDaily,
                // which is why it is set first.
                ClaimReward();
                m_DailyRewardPanel.SetActive(true);

                // DailyDay has not been advanced yet, so this plays the effect on the day just
                // granted.
                m_DailyUIs[m_UserData.DailyDay].PlayClaimEffect();
                

                m_UserData.DailyDay++;
                // After the increment, 7 means the last day was just given, so ResetDaily moves to
                // day 0 of a new random set; DailyDay thus stays within 0 to 6 between shows.
                if (m_UserData.DailyDay > 6)
                {
                    ResetDaily();
                }

                m_IsNeedShowDaily = false;
            }
        }

        void SetBonusRewardRuby()
        {
            // Called before DailyDay is advanced, so this reads the reward offered today.
            var reward = m_CurrentSet.Rewards[m_UserData.DailyDay];
            if (reward.type == RewardType.Ruby)
            {
                m_BonusRuby = reward.Amount;
            }
            else
            {
                // Non-ruby days offer a fixed ruby bonus instead.
                m_BonusRuby = AdsController.RUBY_REWARD_DAILY_SKILL;
            }

            // Three-digit amounts get the smaller font: 150 shows "+150" at size 16, while 40
            // shows "+40" at size 20.
            if (m_BonusRuby > 99)
            {
                m_BonusRewardRuby.fontSize = 16;
            }
            else
            {
                m_BonusRewardRuby.fontSize = 20;
            }

            m_BonusRewardRuby.text = "+" + m_BonusRuby;

        }
        void ShowDailyRewardAds()
        {
            if (m_IsIngame)
            {
                m_IsNeedShowDaily = true;
            }
            else
            {
                SetData();

                SetBonusRewardRuby();
                
                m_DailyRewardPanelAds.SetActive(true);

                // Re-enabled here because OnClickClaim disables them on each claim.
                m_ButtonGet1.interactable = true;
                m_ButtonGet2.interactable = true;

                m_IsNormalClaimed = false;

                m_ThisDayDaily = m_UserData.DailyDay;
                
                // Advanced before the player claims; the claim relies on m_ThisDayDaily instead.
                m_UserData.DailyDay++;

                if (m_UserData.DailyDay > 6)
                {
                    ResetDaily();
                }

                // Starts the rewarded-video poll; the bonus button appears only once a video is
                // loaded.
                CheckShowBonusReward();


                m_IsNeedShowDaily = false;
            }


        }
        
        void ResetDaily()
        {
            // Integer Random.Range excludes the maximum, so the result is a valid set index; the
            // same set can be chosen again.
            m_UserData.DailySetId = UnityEngine.Random.Range(0, m_DailyData.DailySets.Length);
            m_UserData.DailyDay   = 0;
        }

        void ClaimReward()
        {
            // Relies on m_CurrentSet having been filled by SetData for the day in m_ThisDayDaily.
            var reward = m_CurrentSet.Rewards[m_ThisDayDaily];
            Debug.Log("Claim reward:" + reward.Amount);
            // Reward types not listed here grant nothing.
            switch (reward.type)
            {
                case RewardType.Ruby:
                    m_UserData.Ruby += reward.Amount;
                    break;
                case RewardType.AddBall:
                    m_UserData.AddBallSkillCount += reward.Amount;
                    break;
                case RewardType.Lightning:
                    m_UserData.LightningSkillCount += reward.Amount;
                    break;
                case RewardType.Undo:
                    m_UserData.UndoSkillCount += reward.Amount;
                    break;
            }

            // Raised for every reward type with the current ruby total, so listeners stay in step
            // even when no ruby was added.
            m_EventController.RaiseEvent(GameEvent.UPDATE_RUBY, this, m_UserData.Ruby);
        }

        public void BehaviourFixedUpdate(float deltaTime)
        {
        }

        public void BehaviourUpdate()
        {
        }

        void CheckShowBonusReward()
        {
            m_CheckingCorou = BetterCoroutines.Start(IE_CheckingRewardVideo());
        }

        void ShowBonusReward(bool isShow)
        {
            m_RewardLoadedObj.SetActive(isShow);
            m_RewardNotLoadedObj.SetActive(!isShow);
            if (isShow)
            {
                m_LightEffect.StartEffect();
                m_ButtonTween = m_RewardBtnRect.TweeningButton(Vector3.one);
            }
            else
            {
                m_LightEffect.StopEffect();
            }
        }

        void OnClickRewardBtn()
        {
            // Passes the bonus amount to listeners; this controller grants nothing itself here.
            m_EventController.RaiseEvent(GameEvent.REWARD_DAILY_CLICK, this, m_BonusRuby);
        }

        void OnClickClaim()
        {
            ClaimReward();
            m_DailyUIs[m_ThisDayDaily].PlayClaimEffect();
            m_IsNormalClaimed         = true;
            // Disabling both claim buttons stops a repeated tap from granting the reward twice.
            m_ButtonGet1.interactable = false;
            m_ButtonGet2.interactable = false;
        }

        void OnClickClose()
        {
            if (m_IsNormalClaimed)
            {
                m_EventController.RaiseEvent(GameEvent.HIDE_DAILY_REWARD, this);
            }
            else
            {
                // Closing without claiming still grants the regular reward, and the panel is
                // hidden only when the claim effect calls back.
                ClaimReward();
                m_IsNormalClaimed = true;
                m_DailyUIs[m_ThisDayDaily].PlayClaimEffect(() =>
                {
                    m_EventController.RaiseEvent(GameEvent.HIDE_DAILY_REWARD, this);
                });
                // Both reward rows are hidden so nothing else can be tapped while the effect
                // plays.
                m_RewardLoadedObj.SetActive(false);
                m_RewardNotLoadedObj.SetActive(false);

            }
        }

        /// <summary>
        /// Polls once per real-time second until a rewarded video is ready, with a spinner showing
        /// in the meantime. Hiding the panel stops both.
        /// </summary>
        IEnumerator IE_CheckingRewardVideo()
        {
            ShowBonusReward(false);
            m_LoadingCorou = BetterCoroutines.Start(IE_Loading());
            while (!ServicesManager.instance.IsRewardLoaded())
            {
                yield return BetterCoroutines.WaitForSecondsRealtime(1f);
            }
            BetterCoroutines.Stop(m_LoadingCorou);
            // ShowBonusReward(true) starts the button tween kept in m_ButtonTween, which
            // StopAllTween kills later.
            ShowBonusReward(true);
        }

        IEnumerator IE_Loading()
        {
            while (true)
            {
                // Each step turns the spinner 0.02 × 200 = 4 degrees about its forward axis, about
                // 200 degrees per second at 0.02-second steps.
                float time = 0.02f;
                m_LoadingVideo.transform.Rotate(time * 200 * Vector3.forward);
                yield return BetterCoroutines.WaitForSeconds(time, true);
            }
            
        }

        void StopAllTween()
        {
            if (m_ButtonTween != null)
            {
                // Kill(true) completes the tween before killing it, so the button is left at its
                // end state.
                m_ButtonTween.Kill(true);
            }
        }
    }
}
