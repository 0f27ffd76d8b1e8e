/*
 * Drives the hundred-ball screen: it tracks whether this tab is active, switches between the
 * in-game top panel and one of two result panels, and shows the score. Tab events always update
 * the active flag, while game events are ignored unless the tab is active. The score arrives
 * through a callback registered with the hit point system and is written to the game progress
 * data.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.UI;
namespace DORLAVIA
{
    public class OneHundredScreenController : MonoBehaviour, IEventListener,IEventBehaviour
    {
        private bool m_IsActive;
        [SerializeField]
        private GameObject m_Screen;
        [SerializeField]
        private GameObject m_TopPanel;
        [SerializeField]
        private OneHundredResultUI m_Result;
        [SerializeField]
        private OneHundredResultUI m_ResultAds;
        [SerializeField]
        private Text m_Score;
        [SerializeField]
        private GameProgressData m_GameProgress;
        [SerializeField]
        private UserData m_UserData;
        [SerializeField]
        private RectTransform m_ButtonPlay;
        [SerializeField]
        private Text m_BestScore;
        private EventController m_EventController;
        private IapRemoveAdsPanel m_RemoveAdsBtn;
        /// <summary>
        /// A/B value read at start; 0 always selects the result panel without ads.
        /// </summary>
        private int m_MrecAd;

        /// <summary>
        /// Tab and ruby events are handled first in every state. The rest apply only while this tab
        /// is active.
        /// </summary>
        public void OnEventRaise(GameEvent gameEvent, object sender, params object[] param)
        {

            switch (gameEvent)
            {
                case GameEvent.CLICK_TAB_SHOP:
                case GameEvent.CLICK_TAB_LEVEL:
                case GameEvent.CLICK_TAB_CLASSIC:
                case GameEvent.CLICK_TAB_BALL:
                case GameEvent.CLICK_TAB_LB:
                    OnClickOtherTab();
                    break;
                case GameEvent.CLICK_TAB_100_BALL:
                    OnClickThisTab();
                    break;
                case GameEvent.UPDATE_RUBY:
                    UpdateRubyText((int) param[0]);
                    break;
            }

            if (!m_IsActive) return;
            switch (gameEvent)
            {
                case GameEvent.TEST_START_NEW:
                    ShowInGame();
                    OnTotalScore(0);
                    break;
                case GameEvent.TEST_GAME_OVER:
                    ShowGameOver();
                    break;
                case GameEvent.TEST_WIN:
                    ShowGameOver();
                    break;
                case GameEvent.SHOW_CONTINUE:
                    break;
                case GameEvent.CLICK_PLAY_100:
                    m_IsActive = true;
                    break;
                case GameEvent.CLICK_MENU:
                    OnClickMenu();
                    break;
                case GameEvent.ACTIVE_NO_ADS:
                    ActiveNoAds();
                    break;
                case GameEvent.SKILL_UNDO_SHOT:
                    OnUndoScore();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Uses the plain result panel when the A/B value is 0, there is no network or the user has
        /// removed ads; otherwise it uses the ads panel. The UPDATE_REWARD_PROGRESS event then
        /// reports which panel was shown and whether this is a reshow.
        /// </summary>
        public void ShowGameOver(bool isReshow = false)
        {

            if (!m_IsActive) return;
            bool isShowResultAds;

            if (m_MrecAd == 0 || Application.internetReachability == NetworkReachability.NotReachable || m_UserData.IsNoAds)
            {
                m_Result.gameObject.SetActive(true);
                m_Result.Show(m_GameProgress.ScoreBalls100, isReshow);
                m_Result.ShowRemoveAdsBtn(!m_UserData.IsNoAds);
                isShowResultAds = false;
            }
            else
            {
                m_ResultAds.gameObject.SetActive(true);
                m_ResultAds.Show(m_GameProgress.ScoreBalls100, isReshow);
                m_ResultAds.ShowRemoveAdsBtn(!m_UserData.IsNoAds);
                isShowResultAds = true;
            }

            m_EventController.RaiseEvent(GameEvent.UPDATE_REWARD_PROGRESS, this,
                false, isShowResultAds, isReshow);
        }

        /// <summary>
        /// Hides both result panels, shows the top panel and stops any running result tweens.
        /// </summary>
        public void ShowInGame()
        {
            if (!m_IsActive) return;

            m_Result.gameObject.SetActive(false);
            m_ResultAds.gameObject.SetActive(false);
            m_TopPanel.SetActive(true);

            StopAllTween();
        }

        /// <summary>
        /// Returns to the menu view and refreshes the best score text from the progress data.
        /// </summary>
        void OnClickMenu()
        {
            if (!m_IsActive) return;

            m_TopPanel.SetActive(false);
            m_Result.gameObject.SetActive(false);
            m_ResultAds.gameObject.SetActive(false);

            m_BestScore.text = m_GameProgress.BestScore100 + " pts";

            StopAllTween();
        }

        /// <summary>
        /// The first activation hooks the score callback and refreshes the best score; a repeat
        /// click while active does nothing.
        /// </summary>
        void OnClickThisTab()
        {
            if (!m_IsActive)
            {
                m_IsActive = true;
                Systems.HitPoint.OnTotalScore = OnTotalScore;
                m_BestScore.text = m_GameProgress.BestScore100 + " pts";
            }
        }

        void OnClickOtherTab()
        {
            if (!m_IsActive) return;
            m_IsActive = false;
        }

        private void OnTotalScore(int score)
        {
            m_Score.text = score.ToString();
            m_GameProgress.ScoreBalls100 = score;
        }

        /// <summary>
        /// Undo resets the hit point system, and the shown and saved scores return to 0.
        /// </summary>
        private void OnUndoScore()
        {
            int score = 0;
            Systems.HitPoint.StartNew();
            m_Score.text = score.ToString();
            m_GameProgress.ScoreBalls100 = score;
        }

        /// <summary>
        /// Both result panels must be initialised here before any ShowGameOver. The ads A/B value
        /// is read once.
        /// </summary>
        public void BehaviourStart(EventController eventController)
        {
            m_EventController = eventController;

            m_Screen.SetActive(true);
            m_TopPanel.SetActive(false);
            m_Result.Init();
            m_ResultAds.Init();
            GeneralTween.TweeningButton(m_ButtonPlay, Vector3.one);

            m_MrecAd = ServicesManager.ABTest().GetValue("ABTestMrec");
        }

        public void BehaviourUpdate()
        {
        }

        public void BehaviourFixedUpdate(float deltaTime)
        {
        }

        void StopAllTween()
        {
            m_Result.StopAllTween();
            m_ResultAds.StopAllTween();
        }

        private void UpdateRubyText(int value)
        {
            m_Result.UpdateRuby(value);
            m_ResultAds.UpdateRuby(value);
        }

        /// <summary>
        /// When ads are removed, both remove-ads buttons are hidden. An open ads panel is closed
        /// and ShowGameOver runs again as a reshow, choosing between the panels once more.
        /// </summary>
        void ActiveNoAds()
        {
            m_Result.ShowRemoveAdsBtn(false);
            m_ResultAds.ShowRemoveAdsBtn(false);
            if (m_ResultAds.gameObject.activeInHierarchy)
            {
                m_ResultAds.gameObject.SetActive(false);
                ShowGameOver(true);
            }
        }
    }
}
