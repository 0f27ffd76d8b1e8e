/*
 * Drives the classic-mode screen: it counts turns into the shared GameProgressData, keeps the
 * best-turn labels current, and picks one of two result panels when a game ends. Events arrive
 * through OnEventRaise. Tab events always switch m_IsActive on or off, while every other event is
 * ignored unless this mode is active. BehaviourStart must run first, since it stores the
 * EventController used by ShowGameOver, initialises both result panels and reads the A/B value
 * that decides which panel is used.
 */
using Archon.SwissArmyLib.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace DORLAVIA
{
    public class ClassicScreenController : MonoBehaviour, IEventListener, IEventBehaviour
    {
        /// <summary>
        /// True while the classic tab or a classic game is current; it gates the game events in
        /// OnEventRaise and every show method.
        /// </summary>
        private bool                        m_IsActive;
        [SerializeField] private GameObject m_Screen;

        [SerializeField] private GameObject m_TopPanel;

        [SerializeField] private Text m_BestTurn;

        [SerializeField] private Text m_CurrentTurn;

        [SerializeField] private Text m_BestTurnMenu;

        [SerializeField] private GameProgressData m_GameProgress;

        [SerializeField] private UserData m_UserData;

        [SerializeField] private RectTransform m_ButtonPlay;

        [SerializeField] private ClassicResultUI m_Result;

        [SerializeField] private ClassicResultUI m_ResultAd;

        private EventController       m_EventController;
        private IapRemoveAdsPanel m_RemoveAdsBtn;

        /// <summary>
        /// A/B test value read in BehaviourStart; zero always selects the plain result panel.
        /// </summary>
        private int m_MrecAd;

        public void OnEventRaise(GameEvent gameEvent, object sender, params object[] param)
        {

            // Tab selection is handled before the m_IsActive check so this controller can switch
            // itself on or off from any state.
            switch (gameEvent)
            {
                case GameEvent.CLICK_TAB_SHOP:
                case GameEvent.CLICK_TAB_100_BALL:
                case GameEvent.CLICK_TAB_LEVEL:
                case GameEvent.CLICK_TAB_BALL:
                case GameEvent.CLICK_TAB_LB:
                    OnClickOtherTab();
                    break;
                case GameEvent.CLICK_TAB_CLASSIC:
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
                    break;
                case GameEvent.TEST_GAME_OVER:

                    ShowGameOver();
                    break;
                case GameEvent.TEST_WIN:
                    break;
                case GameEvent.SHOW_CONTINUE:
                    break;
                case GameEvent.CLICK_PAUSE:
                    if (m_IsActive)
                    {
                        // Singular only for exactly one: a best of 1 shows "1 turn", 0 shows "0
                        // turn", 5 shows "5 turns".
                        m_BestTurnMenu.text = m_GameProgress.BestTurnClassic + (m_GameProgress.BestTurnClassic > 1 ? " turns" : " turn");
                    }

                    break;

                case GameEvent.CLICK_PLAY_CLASSIC:
                    // Starting a classic game also activates the controller, then resets the turn
                    // count to 0 and refreshes both labels.
                    m_IsActive                    = true;
                    m_GameProgress.LastTurnClassic = 0;
                    UpdateTurnUIIngame();
                    break;
                case GameEvent.TEST_NEXT_TURN:
                    if (m_IsActive)
                    {
                        // Each new turn adds one and may raise the best: for example, last 12 and
                        // best 12 become 13 and 13.
                        m_GameProgress.LastTurnClassic++;
                        UpdateTurnUIIngame();
                    }

                    break;
                case GameEvent.CLICK_MENU:
                    OnClickMenu();
                    break;

                case GameEvent.CLICK_RETRY:
                    if (m_IsActive)
                    {
                        m_GameProgress.LastTurnClassic = 0;
                        UpdateTurnUIIngame();
                    }

                    break;

                case GameEvent.ACTIVE_NO_ADS:
                    ActiveNoAds();
                    break;
            }
        }

        public void ShowGameOver(bool isReshow = false)
        {
            if (m_IsActive)
            {
                bool isAd;
                // The plain panel is used when the A/B value is 0, the device has no network, or
                // the user has no-ads; only otherwise is the ad panel shown. Either panel shows
                // its remove-ads button while no-ads is off.
                if (m_MrecAd == 0 || Application.internetReachability == NetworkReachability.NotReachable || m_UserData.IsNoAds)
                {
                    m_Result.gameObject.SetActive(true);
                    m_Result.Show(m_GameProgress.BestTurnClassic, m_GameProgress.LastTurnClassic, isReshow);
                    m_Result.ShowRemoveAdsBtn(!m_UserData.IsNoAds);
                    isAd = false;
                }
                else
                {
                    m_ResultAd.gameObject.SetActive(true);
                    m_ResultAd.Show(m_GameProgress.BestTurnClassic, m_GameProgress.LastTurnClassic, isReshow);
                    m_ResultAd.ShowRemoveAdsBtn(!m_UserData.IsNoAds);
                    isAd = true;
                }

                // Listeners receive false, whether the ad panel was chosen, and the reshow flag,
                // in that order.
                m_EventController.RaiseEvent(GameEvent.UPDATE_REWARD_PROGRESS, this, false, isAd, isReshow);
            }
        }

        public void ShowInGame()
        {
            if (m_IsActive)
            {
                
                m_Result.gameObject.SetActive(false);
                m_ResultAd.gameObject.SetActive(false);
                m_TopPanel.SetActive(true);
                // Stops result-panel tweens so a game-over animation does not keep running into
                // the new game.
                StopAllTween();
            }
        }

        void OnClickMenu()
        {
            if (m_IsActive)
            {
                m_TopPanel.SetActive(false);
                m_Result.gameObject.SetActive(false);
                m_ResultAd.gameObject.SetActive(false);
                StopAllTween();
                // Uses the same singular and plural wording as on pause.
                m_BestTurnMenu.text = m_GameProgress.BestTurnClassic + (m_GameProgress.BestTurnClassic > 1 ? " turns" : " turn");
            }
        }

        void OnClickThisTab()
        {
            if (!m_IsActive)
            {
                m_IsActive = true;
                m_BestTurnMenu.text = m_GameProgress.BestTurnClassic + (m_GameProgress.BestTurnClassic > 1 ? " turns" : " turn");
            }
        }

        void OnClickOtherTab()
        {
            if (m_IsActive) m_IsActive = false;
        }

        void UpdateTurnUIIngame()
        {
            // Keeps BestTurnClassic at least as large as LastTurnClassic before both are written
            // to the in-game labels, so the best is raised live during play rather than only at
            // game over.
            if (m_GameProgress.LastTurnClassic > m_GameProgress.BestTurnClassic)
            {
                m_GameProgress.BestTurnClassic = m_GameProgress.LastTurnClassic;
            }

            m_BestTurn.text    = m_GameProgress.BestTurnClassic.GetNumber();
            m_CurrentTurn.text = m_GameProgress.LastTurnClassic.GetNumber();
        }

        public void BehaviourStart(EventController eventController)
        {
            m_EventController = eventController;
            m_Screen.SetActive(true);
            m_TopPanel.SetActive(false);
            m_Result.Init();
            m_ResultAd.Init();
            m_ButtonPlay.TweeningButton(Vector3.one);
            // Read only here, so ShowGameOver keeps using the value fetched at start.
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
            m_ResultAd.StopAllTween();
        }

        void UpdateRubyText(int value)
        {
            // Both panels are updated whether hidden or not, so whichever is shown next already
            // holds the current value.
            m_Result.UpdateRuby(value);
            m_ResultAd.UpdateRuby(value);
        }

        void ActiveNoAds()
        {
            m_Result.ShowRemoveAdsBtn(false);
            m_ResultAd.ShowRemoveAdsBtn(false);
            // If the ad panel is on screen when no-ads is activated, it is hidden and the result
            // is shown again with isReshow set, letting ShowGameOver choose the panel anew by its
            // rules.
            if (m_ResultAd.gameObject.activeInHierarchy)
            {
                m_ResultAd.gameObject.SetActive(false);
                ShowGameOver(true);
            }

        }
    }

    /// <summary>
    /// Plain holder of a minimum and a maximum amount, both set by the constructor.
    /// </summary>
    public class NormalObsSpawnData
    {
        public int MinAmount, MaxAmount;

        public NormalObsSpawnData(int minAmount, int maxAmount)
        {
            MinAmount = minAmount;
            MaxAmount = maxAmount;
        }
    }

    /// <summary>
    /// Like NormalObsSpawnData with an added Distance; the constructor takes distance first.
    /// </summary>
    public class DoubleHpSpawnData
    {
        public int Distance, MinAmount, MaxAmount;

        public DoubleHpSpawnData(int distance, int minAmount, int maxAmount)
        {
            MinAmount = minAmount;
            MaxAmount = maxAmount;
            Distance  = distance;
        }
    }

    /// <summary>
    /// Holds a single Distance value set by the constructor.
    /// </summary>
    public class BonusSpawnData
    {
        public int Distance;

        public BonusSpawnData(int distance)
        {
            Distance = distance;
        }
    }
}
