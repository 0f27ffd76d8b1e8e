/*
 * Runs the shop screen and the pop-up shop side by side, driven entirely by events from the event
 * controller. BehaviourStart must run first, because it finds the two ShopManager instances that
 * most other methods call, fills them with data and checks the rewarded-video state. Tab events
 * turn the shop effects on or off and switch between the purchase and ball scroll views. Reward
 * events keep both managers in step with the user's daily rewarded-video count. Opening the pop-up
 * freezes game time and closing it restores normal time.
 */
using DG.Tweening;
using Net.Services.FB.LeaderBoard;
using Net.Services.TimeServer;
using Purchasing;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DORLAVIA
{
    public class ShopScreenController : MonoBehaviour, IEventListener, IEventBehaviour
    {
        /// <summary>
        /// True while the shop tab is the selected tab, so StartEffect and StopEffect never run
        /// twice in a row.
        /// </summary>
        private bool m_IsActive;

        [SerializeField] private UserData m_UserData;
        [SerializeField] private GameObject m_Screen;
        [SerializeField] private GameObject m_PopupShop;
        private ShopManager m_ShopM;
        private ShopManager m_PopupShopM;

        [SerializeField] private Text m_RubyTxt;
        [SerializeField] private GameObject m_IapScrollView;
        [SerializeField] private GameObject m_BallScrollView;

        [SerializeField] private GameObject m_TabShopOn;
        [SerializeField] private GameObject m_TabBallOn;

        [Header("Scroll Shop Element")]
        private EventController m_EventController;
        /// <summary>
        /// Handle of the running reward-polling coroutine, kept so that a new check can stop the
        /// previous poll before starting another.
        /// </summary>
        private Coroutine m_CheckRewardCorou;

        /// <summary>
        /// One cached wait object is reused by every poll iteration, so no new yield instruction is
        /// allocated each second.
        /// </summary>
        private WaitForSecondsRealtime oneSec = new WaitForSecondsRealtime(1);

        public void OnEventRaise(GameEvent gameEvent, object sender, params object[] param)
        {
            switch (gameEvent)
            {
                case GameEvent.CLICK_TAB_100_BALL:
                case GameEvent.CLICK_TAB_LEVEL:
                case GameEvent.CLICK_TAB_CLASSIC:
                case GameEvent.CLICK_TAB_BALL:
                case GameEvent.CLICK_TAB_LB:
                    OnClickOtherTab();
                    break;
                // Selecting the shop tab also checks whether the calendar day has changed since
                // the last reward check.
                case GameEvent.CLICK_TAB_SHOP:
                    OnClickThisTab();
                    CheckResetReward();
                    break;
                case GameEvent.UPDATE_RUBY:
                    UpdateRubyTxt((int)param[0]);
                    break;
                // The pop-up also reruns the daily reset check, and setting timeScale to 0 pauses
                // scaled-time gameplay while it is open.
                case GameEvent.OPEN_POPUP_SHOP:
                    m_PopupShop.SetActive(true);
                    CheckResetReward();
                    m_PopupShopM.StartEffect();
                    Time.timeScale = 0;
                    break;
                case GameEvent.CLOSE_POPUP_SHOP:
                    m_PopupShop.SetActive(false);
                    m_PopupShopM.StopEffect();
                    Time.timeScale = 1;
                    break;
                case GameEvent.RELOAD_SHOP_UI:
                    ReloadShop();
                    break;
                // Each finished rewarded video uses up one of today's views, and then the reward
                // state and the displayed count are refreshed on both shop managers.
                case GameEvent.AFTER_REWARD_DONE:
                    m_UserData.RewardVideoCount--;
                    CheckVideoReward();
                    SetRewardCount();
                    break;
                case GameEvent.SET_LOCALIZED_PRICE:
                    break;
                case GameEvent.CLICK_TAB_IAP_SHOP:
                    ClickTabIapShop();
                    break;
                case GameEvent.CLICK_TAB_BALL_SHOP:
                    ClickTabBallShop();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Starts the shop effect only on the change into the active state, and the shop always
        /// opens on the purchase view.
        /// </summary>
        private void OnClickThisTab()
        {
            if (!m_IsActive)
            {
                m_IsActive = true;
                m_ShopM.StartEffect();

                ClickTabIapShop();
            }
        }
        private void OnClickOtherTab()
        {
            if (m_IsActive)
            {
                m_IsActive = false;
                m_ShopM.StopEffect();
            }
        }

        /// <summary>
        /// The child path expects the screen's second child to hold the shop manager as its own
        /// first child. The screen is activated before the lookup, and the pop-up is hidden only
        /// after its manager has been fetched.
        /// </summary>
        public void BehaviourStart(EventController eventController)
        {
            m_EventController = eventController;
            m_Screen.SetActive(true);
            m_ShopM = m_Screen.transform.GetChild(1).GetChild(0).GetComponent<ShopManager>();

            m_PopupShopM = m_PopupShop.GetComponent<ShopManager>();
            m_PopupShop.SetActive(false);

            // Data is set on both managers before the reward check and the reload below use them.
            m_ShopM.SetData();
            m_PopupShopM.SetData();

            CheckVideoReward();
            ReloadShop();

            ClickTabIapShop();
        }

        public void BehaviourUpdate()
        {
        }

        public void BehaviourFixedUpdate(float deltaTime)
        {
        }

        private void UpdateRubyTxt(int value)
        {
            m_RubyTxt.text = RubyFormat.GetRubyFormat(value);
        }

        /// <summary>
        /// When views are left, this shows the reward as ready if a video is loaded; otherwise it
        /// marks the reward unavailable and starts polling until one loads. When no views are left,
        /// the reward state stays as it was. Both managers are reloaded at the end in every case.
        /// </summary>
        private void CheckVideoReward()
        {
            // Stopping the previous poll first means at most one poll runs at a time.
            if (m_CheckRewardCorou != null)
                StopCoroutine(m_CheckRewardCorou);

            if (m_UserData.RewardVideoCount > 0)
            {
                bool isLoaded = ServicesManager.instance.IsRewardLoaded();

                if (isLoaded)
                {
                    m_ShopM.SetStateReward(true);
                    m_PopupShopM.SetStateReward(true);
                }
                else
                {
                    m_ShopM.SetStateReward(false);
                    m_PopupShopM.SetStateReward(false);

                    m_CheckRewardCorou = StartCoroutine(IE_CheckVideoReward());
                }            
            }

            ReloadShop();
        }

        /// <summary>
        /// Checks once per real-time second; as soon as a video reports loaded, it enables the
        /// reward on both managers and ends.
        /// </summary>
        private IEnumerator IE_CheckVideoReward()
        {
            bool isLoaded = false;
            while(!isLoaded)
            {
                isLoaded = ServicesManager.instance.IsRewardLoaded();
                // A real-time wait, so the polling goes on while the pop-up shop holds timeScale
                // at 0.
                yield return oneSec;
            }

            m_ShopM.SetStateReward(true);
            m_PopupShopM.SetStateReward(true);
        }

        private void ReloadShop()
        {
            m_ShopM.Reload(m_UserData);
            m_PopupShopM.Reload(m_UserData);
        }

        /// <summary>
        /// Requests the server time and resets the reward count if the stored check time falls on a
        /// different calendar day. On a first check, with no stored time, it only records the time.
        /// SetRewardCount below runs at once with the current count, before the reply arrives; the
        /// callback pushes the count again only when a reset happens.
        /// </summary>
        private void CheckResetReward()
        {
            ServicesManager.TimeServer().RequestTimeNow(delegate (bool result)
            {
                if (result)
                {
                    DateTime now = ServicesManager.TimeServer().GetTimeNow();
                    DateTime? lastResetDate = m_UserData.LastTimeCheckReward;

                    if (lastResetDate != null)
                    {
                        // Comparing day, month and year together catches every change of calendar
                        // day, including the same day number in another month.
                        if (now.Month != lastResetDate.Value.Month || now.Year != lastResetDate.Value.Year || now.Day != lastResetDate.Value.Day)
                        {
                            m_UserData.ResetRewardCount();
                            CheckVideoReward();
                            SetRewardCount();
                        }
                    }

                    Debug.Log(now);
                    Debug.Log(lastResetDate != null ? lastResetDate.Value : DateTime.MinValue);

                    // Saved after every successful reply, so the next comparison is against the
                    // most recent check rather than the last reset.
                    m_UserData.LastTimeCheckReward = now;                    
                }
            });

            SetRewardCount();
        }

        private void SetRewardCount()
        {
            m_ShopM.SetRewardCount(m_UserData.RewardVideoCount);
            m_PopupShopM.SetRewardCount(m_UserData.RewardVideoCount);
        }

        /// <summary>
        /// The tab highlight and the scroll view are switched as pairs, so exactly one of each is
        /// visible; ClickTabBallShop does the mirror image.
        /// </summary>
        private void ClickTabIapShop()
        {
            m_TabShopOn.SetActive(true);
            m_TabBallOn.SetActive(false);

            m_IapScrollView.SetActive(true);
            m_BallScrollView.SetActive(false);
        }

        private void ClickTabBallShop()
        {
            m_TabShopOn.SetActive(false);
            m_TabBallOn.SetActive(true);

            m_IapScrollView.SetActive(false);
            m_BallScrollView.SetActive(true);
        }
    }
}
