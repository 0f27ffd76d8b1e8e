/*
 * Drives a reward progress bar shown after a round, and grants the reward when the bar fills.
 * Play-click events record the mode. UPDATE_REWARD_PROGRESS then picks one of eight UI sets,
 * re-registers the fill callback, adds a mode-dependent value to RewardData and animates the bar
 * from the old score to the new one. Reaching MaxScore raises SHOW_REWARD_EFFECT at once. The
 * grant happens in ClaimRewardFull, which is registered with IncreaseProgress at MaxScore. It
 * credits UserData, resets the progress and broadcasts the ruby total. BehaviourStart must run
 * before any fixed update or progress event, because it creates the animator.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DORLAVIA {
  public class RewardController : MonoBehaviour, IEventBehaviour, IEventListener {
    #region  Data.
    [Header("Data")]
    [SerializeField] private UserData      m_UserData = null;
    [SerializeField] private RewardData    m_RewardData = null;
    [SerializeField] private GameProgressData m_GameProgress = null;
    [SerializeField] private Sprite        m_FullImg = null;
    [SerializeField] private Sprite        m_NonFullImg = null;
    [SerializeField] private Sprite        m_RubySpr = null;
    [SerializeField] private Sprite        m_LightningSkill = null;
    [SerializeField] private Sprite        m_AddBallSkill = null;
    [SerializeField] private Sprite        m_UndoSkill = null;
    #endregion

    #region  UI Data
    [Header("Mode")]
    [SerializeField] private RewardUI      m_ClassicReward = null;
    [SerializeField] private RewardUI      m_ClassicAdReward = null;
    [SerializeField] private RewardUI      m_OneHundredReward = null;
    [SerializeField] private RewardUI      m_OneHundredAdReward = null;
    [SerializeField] private RewardUI      m_LevelClearReward = null;
    [SerializeField] private RewardUI      m_LevelClearAdReward = null;
    [SerializeField] private RewardUI      m_LevelFailReward = null;
    [SerializeField] private RewardUI      m_LevelFailAdReward = null;
    [Serializable] public  class RewardUI {
      public Image RewardImg;
      public Image RewardProgress;
      public Image RewardType;
      public Text  RewardAmount;
    }
    #endregion

    #region  Variables.
    private IncreaseProgress  m_RewardIncrease;
    private Image             m_RewardImg;
    private Image             m_RewardProgress;
    private Image             m_RewardType;
    private Text              m_RewardAmount;
    private EventController   m_EventController;
    #endregion

    /// <summary>
    /// Set only by the play events; it chooses both the UI set and the statistic added, so a
    /// progress event before any play click uses default(Mode).
    /// </summary>
    private Mode     m_GameMode;

    #region  IEventListener
    public void OnEventRaise (GameEvent gameEvent, object sender, params object[] param) {
      switch (gameEvent) {
        case GameEvent.CLICK_PLAY_100:
          m_GameMode = Mode.OneHundred;
          break;
        case GameEvent.CLICK_PLAY_CLASSIC:
          m_GameMode = Mode.Classic;
          break;
        case GameEvent.CLICK_PLAY_LEVEL:
        case GameEvent.FIRST_TIME_PLAY:
          m_GameMode = Mode.Level;
          break;
        case GameEvent.UPDATE_REWARD_PROGRESS:
          // param must carry three boxed bools in this order: cleared, has-ad, re-show; a missing
          // or non-bool entry throws.
          bool isClear = (bool)param[0];
          bool isHasAd = (bool)param[1];
          bool isReShow = (bool)param[2];

          // Order matters: SetUIByMode binds the m_Reward* widgets and initialises the animator on
          // the chosen bar, SetCallback re-registers the grant, and only then is the score added
          // and animated.
          SetUIByMode(isClear, isHasAd);
          SetCallback();

          UpdateRewardProgress(GetValueByMode(isClear, isReShow));
          break;
      }
    }
    #endregion

    #region  IEventBehaviour
    public void BehaviourFixedUpdate (float deltaTime) {
      // m_RewardIncrease is null until BehaviourStart runs, so this call would throw before it.
      m_RewardIncrease.ProgressFixedUpdate();
    }

    public void BehaviourStart (EventController eventController) {
      m_EventController = eventController;

      m_RewardIncrease = new IncreaseProgress();
      // MaxScore is read once here; SetCallback reads it again on every progress event.
      m_RewardIncrease.SetMaxNumber(m_RewardData.MaxScore);
    }

    public void BehaviourUpdate () {
    }
    #endregion

    #region  Private Functions.
    /// <summary>
    /// Any reward type other than Ruby, AddBall or Lightning falls to the default branch and is
    /// credited as undo skills.
    /// </summary>
    private void ClaimRewardFull () {
      m_RewardImg.sprite = m_FullImg;

      Reward reward = m_RewardData.CurrentReward;
      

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
        default:
          m_UserData.UndoSkillCount += reward.Amount;
          break;
      }

      m_RewardData.ResetProgress();

      // This is raised even for skill rewards, so the shop label refreshes after every grant.
      m_EventController.RaiseEvent(GameEvent.UPDATE_RUBY, this, m_UserData.Ruby);
    }

    /// <summary>
    /// Example: if RewardData moves CurrentScore from 80 to 110 and MaxScore is 100, the bar
    /// animates from 80 to 110 and the effect event fires with the reward type and amount.
    /// </summary>
    private void UpdateRewardProgress (int value) {
      int past = m_RewardData.CurrentScore;

      m_RewardData.UpdateRewardProgress(m_GameMode, value);

      int current = m_RewardData.CurrentScore;
      
      m_RewardIncrease.ResetProgress(past);
      m_RewardIncrease.IncreaseToNumber(current);

      // The effect shows as soon as the score is recorded; the reward itself is granted only
      // through the animator callback.
      if (m_RewardData.CurrentScore >= m_RewardData.MaxScore)
      {
        Reward reward = m_RewardData.CurrentReward;
        m_EventController.RaiseEvent(GameEvent.SHOW_REWARD_EFFECT, this, reward.type, reward.Amount);
      }
    }

    /// <summary>
    /// Classic and OneHundred ignore isClear; only Level splits on clear versus fail, giving eight
    /// possible UI sets.
    /// </summary>
    private void SetUIByMode (bool isClear, bool isHaveAd) {
      switch (m_GameMode)
      {
        case Mode.Classic:
          if (!isHaveAd)
          {
            SetUIReward(m_ClassicReward);
          }
          else
          {
            SetUIReward(m_ClassicAdReward);
          }
          break;
        case Mode.OneHundred:
          if (!isHaveAd)
          {
            SetUIReward(m_OneHundredReward);
          }
          else
          {
            SetUIReward(m_OneHundredAdReward);
          }
          break;
        case Mode.Level:
          if (isClear)
          {
            if (!isHaveAd)
            {
              SetUIReward(m_LevelClearReward);
            }
            else
            {
              SetUIReward(m_LevelClearAdReward);
            }
          }
          else
          {
            if (!isHaveAd)
            {
              SetUIReward(m_LevelFailReward);
            }
            else
            {
              SetUIReward(m_LevelFailAdReward);
            }
          }
          break;
      }
    }

    private void SetUIReward (RewardUI rewardUI) {
      m_RewardImg = rewardUI.RewardImg;
      m_RewardProgress = rewardUI.RewardProgress;
      m_RewardType = rewardUI.RewardType;
      m_RewardAmount = rewardUI.RewardAmount;

      // The bar starts with the non-full frame; ClaimRewardFull swaps in the full frame.
      m_RewardImg.sprite = m_NonFullImg;

      switch (m_RewardData.CurrentReward.type)
      {
        case RewardType.Ruby:
          m_RewardType.sprite = m_RubySpr;
          break;
        case RewardType.Lightning:
          m_RewardType.sprite = m_LightningSkill;
          break;
        case RewardType.AddBall:
          m_RewardType.sprite = m_AddBallSkill;
          break;
        case RewardType.Undo:
          m_RewardType.sprite = m_UndoSkill;
          break;
      }

      // Icon sprites may differ in size, so the image is resized to the sprite just assigned.
      m_RewardType.SetNativeSize();
      // For example, an amount of 5 shows "X5".
      m_RewardAmount.text = "X" + m_RewardData.CurrentReward.Amount.ToString();

      m_RewardIncrease.Init(m_RewardProgress, 2f);
    }

    private void SetCallback () {
      // Clearing first stops registrations from earlier events from staying attached alongside the
      // new one.
      m_RewardIncrease.ClearAllCallback();
      m_RewardIncrease.InitCallback(m_RewardData.MaxScore, ClaimRewardFull);
    }

    /// <summary>
    /// A re-show adds 0, so the bar is redrawn at its stored score. A failed Level also adds 0, and
    /// a cleared Level adds StarLevel, for example 3 for three stars.
    /// </summary>
    private int GetValueByMode (bool isClear, bool isReshow) {
      if (isReshow)
      {
        return 0;
      }

      switch (m_GameMode)
      {
        case Mode.Classic:
          return m_GameProgress.LastTurnClassic;
        case Mode.OneHundred:
          return m_GameProgress.ScoreBalls100;
        case Mode.Level:
          return (isClear) ? m_GameProgress.StarLevel : 0;
        default:
          return 0;
      }
    }
    #endregion
  }
}
