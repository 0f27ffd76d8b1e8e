/*
 * Drives the level-mode screen: an in-game top panel with the score, a line counter and a star bar
 * with three thresholds, then a clear or fail panel when the level ends. Every input arrives
 * through OnEventRaise: tab events set or clear m_IsActive, and most gameplay events are ignored
 * unless it is set. BehaviourStart must run first, because it builds the star arrays, the
 * IncreaseProgress bar and the level list that later calls use. The score comes from HitPoint into
 * OnTotalScore, is committed to GameProgressData at each turn, and is rolled back to that
 * committed value on undo.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace DORLAVIA
{
    public class LevelScreenController : MonoBehaviour, IEventListener, IEventBehaviour
    {
        /// <summary>
        /// True while the level tab is selected; CLICK_TAB_LEVEL sets it and any other tab clears
        /// it, and it gates the second switch in OnEventRaise and the Show methods.
        /// </summary>
        private bool m_IsActive;

        [SerializeField]
        private GameObject m_Screen;
        [SerializeField]
        private GameObject m_TopPanel;
        [SerializeField]
        private LevelClearUI m_StageClear;
        [SerializeField]
        private LevelClearUI m_StageClearAds;
        [SerializeField]
        private LevelFailUI m_StageFail;
        [SerializeField]
        private LevelFailUI m_StageFailAds;

        [SerializeField]
        private Image m_ProgressBar;

        [SerializeField]
        private Text m_LineTxt;
        [SerializeField]
        private Text m_ScoreTxt;
        [SerializeField]
        private Text m_LineDownTxt;
        [SerializeField]
        private Text m_IngameIndex;

        [SerializeField]
        private LoopVerticalScrollRect m_LevelsScrollRect;

        //data
        [SerializeField]
        private GameProgressData m_GameProgress;
        [SerializeField]
        private UserData m_UserData;
        [SerializeField]
        private ListLevelsData m_ListLevelDatas;

        [Header("Star Progress")]
        [SerializeField]
        private Sprite m_StarUnlock;
        [SerializeField]
        private Sprite m_StarLock;

        [Header("Star UI")]
        [SerializeField]
        private Sprite m_StarUIUnlock;
        [SerializeField]
        private Sprite m_StarUILock;

        /// <summary>
        /// Filled in BehaviourStart with one entry per child of the top panel's star parent, and
        /// index-aligned with m_StarParticles, m_IsCollectStars and m_StarScores.
        /// </summary>
        private Image[] m_StarImgs;
        private ParticleSystem[] m_StarParticles;

        private bool[] m_IsCollectStars;
        /// <summary>
        /// Per-star score thresholds, set by SetStarScore to 0, the level's star-2 score and its
        /// max score. SetStarScore writes indices 0 to 2, so the star parent needs at least three
        /// children.
        /// </summary>
        private int[] m_StarScores;
        private int m_MaxScore;
        private int m_Star2Score;
        private int m_StarLength;
        /// <summary>
        /// Width of the progress bar rect, cached once so SetStarScore can place the middle star
        /// along it.
        /// </summary>
        private float m_ProgressBarSize;
        /// <summary>
        /// Highest reached star index plus one, recomputed by ShowStarByScore and passed to the
        /// clear panel by ShowWin.
        /// </summary>
        private int m_StarCollectedCount;

        /// <summary>
        /// A/B value read once in BehaviourStart; 0 makes ShowWin and ShowGameOver use the plain
        /// panels.
        /// </summary>
        private int m_MrecAd;

        //clear comp
        private IncreaseProgress m_LevelIncrease;
        private EventController m_EventController;

        private IapRemoveAdsPanel m_ClearRemoveAds;
        private IapRemoveAdsPanel m_FailRemoveAds;

        /// <summary>
        /// Key of a persisted flag; once it is true, ShowWin and ShowGameOver skip the rate prompt.
        /// </summary>
        private const string RATE_KEY = "Rate";

        /// <summary>
        /// Two passes. The first switch handles tab, ruby and reward events whatever the tab state,
        /// so the four result panels keep their ruby and reward values even while another tab is
        /// shown. The second switch returns early unless this tab is active.
        /// </summary>
        public void OnEventRaise(GameEvent gameEvent, object sender, params object[] param)
        {
            switch (gameEvent)
            {
                case GameEvent.CLICK_TAB_SHOP:
                case GameEvent.CLICK_TAB_100_BALL:
                case GameEvent.CLICK_TAB_CLASSIC:
                case GameEvent.CLICK_TAB_BALL:
                case GameEvent.CLICK_TAB_LB:
                    OnClickOtherTab();
                    break;
                case GameEvent.CLICK_TAB_LEVEL:
                    OnClickThisTab();
                    break;
                   
                // param[0] must be a boxed int, or the unboxing cast throws.
                case GameEvent.UPDATE_RUBY:
                    UpdateRubyText((int)param[0]);
                    break;
                case GameEvent.REWARD_GO_DONE:
                    m_StageClear.AfterShowRewardGO();
                    m_StageClearAds.AfterShowRewardGO();
                    break;
                case GameEvent.SET_REWARD_GO:
                    // Both clear variants get the same reward, so whichever one is shown later is
                    // in sync.
                    m_StageClear.SetReward((RewardType)param[0], (int)param[1]);
                    m_StageClearAds.SetReward((RewardType)param[0], (int)param[1]);
                    break;
            }

            //can not active if not this tab
            if (!m_IsActive)
                return;

            switch (gameEvent)
            {
                case GameEvent.CLICK_NEXT_LEVEL:
                case GameEvent.TEST_START_NEW:
                    // A new level resets in a fixed order: hide the result panels, read the
                    // thresholds, set up the bar and its callbacks, place the stars, clear star
                    // state, then show a zero score. Because star 0's threshold is 0,
                    // ShowStarByScore(0) lights the first star at once and sets
                    // m_StarCollectedCount to 1.
                    m_StarCollectedCount = 0;
                    ShowInGame();
                    m_MaxScore = m_ListLevelDatas.GetCurrent().Star3Score;
                    m_Star2Score = m_ListLevelDatas.GetCurrent().Star2Score;

                    //test android donot have value to config
                    if (m_MaxScore == 0)
                    {
                        m_Star2Score = 1700;
                        m_MaxScore = 5000;
                    }

                    // The max score is clamped to at least 1 because SetStarScore divides by it.
                    m_MaxScore = Mathf.Max(m_MaxScore, 1);

                    ResetLevelProgress();
                    SetStarScore(0, m_Star2Score, m_MaxScore);

                    ResetStarStat();

                    OnTotalScore(0);
                    ShowStarByScore(0);

                    m_GameProgress.ResetScoreLevel();

                    // currentIndex is zero-based; the label shows it one-based.
                    m_IngameIndex.text = (m_ListLevelDatas.currentIndex + 1).ToString();
                    break;
                case GameEvent.TEST_GAME_OVER:
                    ShowGameOver();
                    break;
                case GameEvent.TEST_WIN:
                    ShowWin();
                    break;
                case GameEvent.CLICK_PLAY_LEVEL:
                case GameEvent.FIRST_TIME_PLAY:

                    m_IsActive = true;
                    break;
                case GameEvent.CLICK_MENU:
                    OnClickMenu();
                    break;
                case GameEvent.UPDATE_LINEDOWN:
                    UpdateLineDown(param);
                    break;
                case GameEvent.TEST_NEXT_TURN:
                    // At the end of each turn the live score is committed to the level score, and
                    // LastScore keeps it as the point that OnUndoScore rolls back to.
                    m_GameProgress.SetScoreLevel(m_GameProgress.NewScore, m_ListLevelDatas);
                    m_GameProgress.LastScore = m_GameProgress.NewScore;
                    break;
                case GameEvent.SKILL_UNDO_SHOT:
                    OnUndoScore();
                    break;
                case GameEvent.ACTIVE_NO_ADS:
                    ActiveNoAds();
                    break;

            }
        }

        /// <summary>
        /// Uses the plain fail panel when m_MrecAd is 0, the device is offline or the user has
        /// no-ads, and the ad variant otherwise; haveMrecAd records which one was shown. It and
        /// isReshow go out on UPDATE_REWARD_PROGRESS, with false marking a loss.
        /// </summary>
        public void ShowGameOver(bool isReshow = false)
        {
            if (m_IsActive)
            {
                bool haveMrecAd = false;
                if (m_MrecAd == 0 || Application.internetReachability == NetworkReachability.NotReachable || m_UserData.IsNoAds)
                { 
                    m_StageFail.gameObject.SetActive(true);
                    m_StageFail.Show(m_ListLevelDatas.currentIndex + 1, m_GameProgress.ScoreLevel, false);
                    m_StageFail.ShowRemoveAdsBtn(!m_UserData.IsNoAds);
                }
                else
                {
                    m_StageFailAds.gameObject.SetActive(true);
                    m_StageFailAds.Show(m_ListLevelDatas.currentIndex + 1, m_GameProgress.ScoreLevel, false);
                    m_StageFailAds.ShowRemoveAdsBtn(!m_UserData.IsNoAds);
                    haveMrecAd = true;
                }

                // Offers the rate prompt on every 20th level number, such as level 40 (index 39)
                // but not 39, and only on Android, unless the stored rate flag is already true.
                if ((m_ListLevelDatas.currentIndex + 1) % 20 == 0 && Application.platform == RuntimePlatform.Android)
                {
                    var isRate = ServicesManager.DataNormal().GetBool(RATE_KEY, false);
                    if (!isRate)
                        NativeToolkit.RateApp("Enjoying Brick Breaker Legends?", "Rate this game so we can keep more updates coming.", "Rate Now", "Later", "No thanks", string.Empty, RateAppCallback);
                }

                m_EventController.RaiseEvent(GameEvent.UPDATE_REWARD_PROGRESS, this, false, haveMrecAd, isReshow);
            }
        }

        /// <summary>
        /// Chooses the panel the same way as ShowGameOver. Before showing it, it reads ABTestReward
        /// (1 turns on the multiple-reward behaviour) and raises RANDOM_REWARD_GO. The panel also
        /// gets the star count, and the reward-progress event carries true for a win.
        /// </summary>
        public void ShowWin(bool isReshow = false)
        {
            if (m_IsActive)
            {
                bool haveMrecAd = false;

                var isMultipleReward2Behaviour = ServicesManager.ABTest().GetValue("ABTestReward") == 1;
                m_EventController.RaiseEvent(GameEvent.RANDOM_REWARD_GO, this);

                if (m_MrecAd == 0 || Application.internetReachability == NetworkReachability.NotReachable || m_UserData.IsNoAds)
                {
                    m_StageClear.gameObject.SetActive(true);
                    m_StageClear.Show(m_ListLevelDatas.currentIndex + 1, m_GameProgress.ScoreLevel, m_StarCollectedCount, isMultipleReward2Behaviour, isReshow);
                    m_StageClear.ShowRemoveAdsBtn(!m_UserData.IsNoAds);
                }
                else
                {
                    m_StageClearAds.gameObject.SetActive(true);
                    m_StageClearAds.Show(m_ListLevelDatas.currentIndex + 1, m_GameProgress.ScoreLevel, m_StarCollectedCount, isMultipleReward2Behaviour, isReshow);
                    m_StageClearAds.ShowRemoveAdsBtn(!m_UserData.IsNoAds);
                    haveMrecAd = true;
                }

                if ((m_ListLevelDatas.currentIndex + 1) % 20 == 0 && Application.platform == RuntimePlatform.Android)
                {
                    var isRate = ServicesManager.DataNormal().GetBool(RATE_KEY, false);
                    if (!isRate)
                        NativeToolkit.RateApp("Enjoying Brick Breaker Legends?", "Rate this game so we can keep more updates coming.", "Rate Now", "Later", "No thanks", string.Empty, RateAppCallback);
                }

                m_EventController.RaiseEvent(GameEvent.UPDATE_REWARD_PROGRESS, this, true, haveMrecAd, isReshow);
            }
        }

        /// <summary>
        /// "2" and "0" store the flag as true, which stops later prompts; "1" stores false, so the
        /// prompt can come back on a later 20th level; any other string leaves the stored value
        /// unchanged.
        /// </summary>
        private void RateAppCallback(string result)
        {
            if (result == "2")
                ServicesManager.DataNormal().SetBool(RATE_KEY, true);
            else if(result == "1")
                ServicesManager.DataNormal().SetBool(RATE_KEY, false);
            else if(result == "0")
                ServicesManager.DataNormal().SetBool(RATE_KEY, true);
        }

        /// <summary>
        /// Hides all four result panels, shows the top panel again and stops any result tweens
        /// still running.
        /// </summary>
        public void ShowInGame()
        {
            if (m_IsActive)
            {
                m_StageClear.gameObject.SetActive(false);
                m_StageFail.gameObject.SetActive(false);
                m_StageFailAds.gameObject.SetActive(false);
                m_StageClearAds.gameObject.SetActive(false);

                m_TopPanel.SetActive(true);
                StopAllTweenResult();
            }
        }

        private void OnClickMenu()
        {
            if (m_IsActive)
            {
                m_TopPanel.SetActive(false);
                m_StageClear.gameObject.SetActive(false);
                m_StageFail.gameObject.SetActive(false);
                m_StageClearAds.gameObject.SetActive(false);
                m_StageFailAds.gameObject.SetActive(false);

                // Refreshes the level cells, then scrolls to BestPassLevel rounded down to a
                // multiple of 4 by integer division; for example, 10 becomes 8.
                m_LevelsScrollRect.RefreshCells();
                StopAllTweenResult();

                m_LevelsScrollRect.RefillScroll(m_GameProgress.BestPassLevel / 4 * 4);

            }
        }

        /// <summary>
        /// OnTotalScore is set as HitPoint's score callback only when the tab switches from
        /// inactive to active, so repeated clicks on this tab leave it alone.
        /// </summary>
        private void OnClickThisTab()
        {
            if (!m_IsActive)
            {
                m_IsActive = true;

                Systems.HitPoint.OnTotalScore = OnTotalScore;
            }
        }

        private void OnClickOtherTab()
        {
            if (m_IsActive)
            {
                m_IsActive = false;
            }
        }

        /// <summary>
        /// Receives each new total from HitPoint. It updates the label, sets NewScore (committed
        /// later on TEST_NEXT_TURN) and sets the progress bar's target.
        /// </summary>
        private void OnTotalScore(int score)
        {
            m_ScoreTxt.text = score.ToString();

            m_GameProgress.NewScore = score;

            m_LevelIncrease.IncreaseToNumber(score);
        }

        /// <summary>
        /// Rolls the score back to LastScore, the value committed at the last turn. The bar and its
        /// star callbacks are reset to that score, ShowStarByScore relocks any star above it, and
        /// HitPoint is given the restored score.
        /// </summary>
        private void OnUndoScore()
        {
            var score = m_GameProgress.LastScore;

            m_ScoreTxt.text = score.ToString();

            m_GameProgress.NewScore = score;

            m_LevelIncrease.ResetProgress(score);
            m_LevelIncrease.ResetCallback(score);

            ShowStarByScore(score);

            Systems.HitPoint.OnUndoScore(score);
        }

        /// <summary>
        /// Must run before any event, because it stores the controller, builds the star arrays and
        /// the progress bar, and sets up the panels and the level list.
        /// </summary>
        public void BehaviourStart(EventController eventController)
        {
            m_EventController = eventController;

            //set reference
            m_Screen.SetActive(true);
            m_TopPanel.SetActive(false);

            //find star images and particle

            var starParent = m_TopPanel.transform.GetChild(6);
            // The stars are the children of the top panel's seventh child (index 6), and each star
            // needs an Image plus a ParticleSystem on its own first child.
            m_StarLength = starParent.childCount;
            m_StarImgs = new Image[m_StarLength];
            m_StarParticles = new ParticleSystem[m_StarLength];
            m_IsCollectStars = new bool[m_StarLength];
            m_StarScores = new int[m_StarLength];

            for (int i = 0; i < m_StarLength; i++)
            {
                m_StarImgs[i] = starParent.GetChild(i).GetComponent<Image>();
                m_StarImgs[i].sprite = m_StarLock;
                m_StarParticles[i] = m_StarImgs[i].transform.GetChild(0).GetComponent<ParticleSystem>();
            }

            // SetStarScore scales the middle star's position by this cached width.
            m_ProgressBarSize = m_ProgressBar.rectTransform.rect.width;
            m_LevelIncrease = new IncreaseProgress();
            m_LevelIncrease.Init(m_ProgressBar, 1f);


            m_StageClear.Init(m_StarUILock, m_StarUIUnlock);
            m_StageFail.Init();

            m_StageClearAds.Init(m_StarUILock, m_StarUIUnlock);
            m_StageFailAds.Init();

            // The level count is rounded up to a multiple of 4. For example, 103 levels gives
            // 104 scroll cells; a cell past the last level shows as locked.
            int levelScrollRectLength = (m_ListLevelDatas.levelStates.Length + 3) / 4 * 4;

            // The list starts at BestPassLevel rounded down to a multiple of 4, the same start
            // OnClickMenu scrolls to.
            m_LevelsScrollRect.InitScroll(levelScrollRectLength, m_GameProgress.BestPassLevel / 4 * 4);

            m_MrecAd = ServicesManager.ABTest().GetValue("ABTestMrec");
        }

        public void BehaviourUpdate()
        {
        }

        /// <summary>
        /// Advances the progress bar animation on each fixed step.
        /// </summary>
        public void BehaviourFixedUpdate(float deltaTime)
        {
            //update progress
            m_LevelIncrease.ProgressFixedUpdate();
        }

        //update when shot
        private void UpdateLineDown(params object[] param)
        {
            // Shows maxRow minus 13, floored at 0: a maxRow of 15 gives 2, and 10 gives 0. A null
            // or empty param leaves the label as it was.
            if (param != null && param.Length > 0)
            {
                int maxRow = (int)param[0];

                //update counter
                int newLine = maxRow - 13;
                if (newLine <= 0)
                {
                    newLine = 0;
                }

                m_LineDownTxt.text = newLine.ToString();
            }
        }

        /// <summary>
        /// The first loop matches each star to the score, lighting it and playing its particles
        /// when its threshold is reached and relocking it when the score falls below, as after an
        /// undo. The second loop sets m_StarCollectedCount to the highest met index plus one; with
        /// thresholds 0, 1700 and 5000, a score of 2000 gives 2. A score below every threshold
        /// leaves the count unchanged.
        /// </summary>
        private void ShowStarByScore(int score)
        {
            for (int i = 0; i < m_StarLength; i++)
            {
                if (!m_IsCollectStars[i] && score >= m_StarScores[i])
                {
                    //collect star
                    m_IsCollectStars[i] = true;

                    m_StarImgs[i].sprite = m_StarUnlock;
                    m_StarParticles[i].Play();
                }

                if (m_IsCollectStars[i] && score < m_StarScores[i])
                {
                    //back to not collect star
                    m_IsCollectStars[i] = false;
                    m_StarImgs[i].sprite = m_StarLock;
                }
            }

            for (int i = 0; i < m_StarLength; i++)
            {
                if (score >= m_StarScores[i])
                {
                    //collect star
                    m_StarCollectedCount = i + 1;
                }
            }

        }

        /// <summary>
        /// Places the middle star at score2/score3 of the bar width, shifted by half a width so
        /// that a rate of 0.5 lands at x 0. With width 600 and 1700/5000 the rate is 0.34, so x is
        /// 600 × -0.16 = -96. The first and last stars are not moved here.
        /// </summary>
        private void SetStarScore(int score1, int score2, int score3)
        {
            m_StarScores[0] = score1;
            m_StarScores[1] = score2;
            m_StarScores[2] = score3;

            float rate = 1f * score2 / score3;

            m_StarImgs[1].rectTransform.anchoredPosition = new Vector3(m_ProgressBarSize * (-0.5f + rate), 0, 0);

        }

        /// <summary>
        /// Relocks every star and clears the stat stars on both clear panels; OnEventRaise resets
        /// m_StarCollectedCount separately.
        /// </summary>
        private void ResetStarStat()
        {
            for (int i = 0; i < m_StarLength; i++)
            {
                m_IsCollectStars[i] = false;

                m_StarImgs[i].sprite = m_StarLock;
            }

            m_StageClear.ResetStatStar();
            m_StageClearAds.ResetStatStar();
        }

        /// <summary>
        /// Sets the bar's maximum to m_MaxScore and then replaces its callbacks; clearing them
        /// first keeps the previous level's thresholds from piling up. Each callback passes its own
        /// threshold, not the live score, to ShowStarByScore, which lights every star up to that
        /// threshold.
        /// </summary>
        private void ResetLevelProgress()
        {
            m_LevelIncrease.SetMaxNumber(m_MaxScore);
            //add star callback
            m_LevelIncrease.ClearAllCallback();
            m_LevelIncrease.InitCallback(m_Star2Score, () =>
            {
                ShowStarByScore(m_Star2Score);
            });
            m_LevelIncrease.InitCallback(m_MaxScore, () =>
            {
                ShowStarByScore(m_MaxScore);
            });

            m_LevelIncrease.ResetProgress();
        }

        private void StopAllTweenResult()
        {
            m_StageClear.StopAllTween();
            m_StageFail.StopAllTween();
            m_StageClearAds.StopAllTween();
            m_StageFailAds.StopAllTween();
        }

        /// <summary>
        /// Sends the ruby count to all four panels, shown or not, so whichever panel appears next
        /// is already current.
        /// </summary>
        private void UpdateRubyText(int value)
        {
            m_StageClear.UpdateRuby(value);
            m_StageFail.UpdateRuby(value);
            m_StageClearAds.UpdateRuby(value);
            m_StageFailAds.UpdateRuby(value);
        }

        /// <summary>
        /// Hides the remove-ads button on every panel. An ad-variant panel already on screen is
        /// hidden and shown again with isReshow true, which repeats the panel choice and raises the
        /// reward events again.
        /// </summary>
        private void ActiveNoAds()
        {
            m_StageClear.ShowRemoveAdsBtn(false);
            m_StageFail.ShowRemoveAdsBtn(false);
            m_StageClearAds.ShowRemoveAdsBtn(false);
            m_StageFailAds.ShowRemoveAdsBtn(false);

            if (m_StageClearAds.gameObject.activeInHierarchy)
            {
                m_StageClearAds.gameObject.SetActive(false);
                ShowWin(true);
            }

            if(m_StageFailAds.gameObject.activeInHierarchy)
            {
                m_StageFailAds.gameObject.SetActive(false);
                ShowGameOver(true);
            }
        }
    }
}
