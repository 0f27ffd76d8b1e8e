#if UNITY_EDITOR || UNITY_ANDROID
using UnityEngine;
using UnityEngine.UI;
using Root;
using System.Collections;
using System.Collections.Generic;

namespace DORLAVIA{
public                    class            AnalyticController : MonoBehaviour, IEventBehaviour, IEventListener{
private                   Dictionary<string, object> m_Param;
private                   IAnalyticEvent   m_Analytic;
private                   Mode             m_Mode;
private                   int              m_LevelID;

public                   void           OnEventRaise(GameEvent gameEvent, object sender, params object[] param){
    switch (gameEvent) {
      case GameEvent.LOG_PLAY:
        m_Mode = (Mode)sender;
        m_LevelID = (int)param[0];
        PlayEvent(m_Mode, m_LevelID + 1);
      break;
      case GameEvent.LOG_BUY_BALL:
        BuyBallEvent((int)param[0]);
      break;
      case GameEvent.LOG_BUY_IAP:
        IapItem item = (IapItem) sender;
        string itemName = item.Name;
        float price = item.Price;
        BuyIAPEvent(itemName, price);
      break;
      case GameEvent.SKILL_LIGHTNING:
      case GameEvent.SKILL_ADD_BALLS:
      case GameEvent.SKILL_UNDO_SHOT:
        UseSkillEvent(gameEvent, m_Mode, m_LevelID + 1);
      break;
      case GameEvent.CONTINUE_AFTER_LOSE:
        int isSKUChange = ServicesManager.ABTest().GetValue("ABTestContinue");
        if (isSKUChange == 0) {
          ClickContinueEventOld(m_Mode, m_LevelID + 1);
        } else {
          ClickContinueEvent(m_Mode, m_LevelID + 1, (int) param[0] + 1);
        }
      break;
      case GameEvent.LOG_SHOW_FULL_AD:
        ShowFullAdsEvent(m_Mode);
      break;
      case GameEvent.CLICK_PAUSE:
        ClickPauseEvent();
      break;
      case GameEvent.CLICK_TAB_SHOP:
      case GameEvent.OPEN_POPUP_SHOP:
        ClickShopEvent();
      break;
      case GameEvent.AFTER_REWARD_DONE:
        ShopRewardDoneEvent();
      break;
      case GameEvent.REWARD_DAILY_DONE:
        DailyRewardDoneEvent();
      break;
      case GameEvent.REWARD_GO_DONE:
        GORewardDoneEvent();
      break;
      case GameEvent.CLICK_RETRY_GAME_OVER:
        RetryGOEvent();
      break;
      case GameEvent.CLICK_RETRY_PAUSE:
        RetryPauseEvent();
      break;
      case GameEvent.CLICK_TAB_LB:
        ClickTabLB();
      break;
      case GameEvent.CLICK_FB_LOGIN:
        ClickLBFBLogin();
      break;
      case GameEvent.CLICK_GUEST_LOGIN:
        ClickLBGuestLogin();
      break;
      case GameEvent.LOG_LEADERBOARD:
        Mode mode = (Mode) param[0];
        LBType type = (LBType) param[1];
        ClickLeaderboard(mode, type);
      break;
      case GameEvent.LOG_TUT_DONE:
        TutDone();
      break;
      case GameEvent.LOG_PREVIEW_COUNT:
        LogPreviewCount((int) param[0], (int) param[1]);
      break;
    }
}//fed

//===============================
            //===Monobehaviour
//==============================

public                   void       BehaviourFixedUpdate(float deltaTime){}//fed

public                   void       BehaviourStart(EventController eventController){
    m_Param = new Dictionary<string, object>();
    m_Analytic = ServicesManager.Analytic();
    StartCoroutine(IEPushTimePlay());
}//fed

public                   void       BehaviourUpdate(){}//fed

//===============================
          //===implementation
//==============================

public                   void           PlayEvent(Mode mode, int levelID){
    m_Param.Clear();
    string playName = string.Empty;
    if (mode == Mode.Classic) {
      playName = "Play Classic";
    } else if (mode == Mode.Level) {
      playName = "Play Level";
    } else if (mode == Mode.OneHundred) {
      playName = "Play 100 Balls";
    }
    m_Param["Level"] = levelID;

    m_Analytic.PushEvent(playName, 1, m_Param);
    Debug.Log(playName + ":" + levelID);
}//fed

public                   void         BuyBallEvent(int ballID){
    m_Param.Clear();
    m_Param["ID"] = ballID;
    m_Analytic.PushEvent("Buy Ball", 1, m_Param);
    Debug.Log("Buy Ball:" + ballID);
}//fed

public                   void          UseSkillEvent(GameEvent skillUse, Mode mode, int levelID){
    m_Param.Clear();
    string skillName = string.Empty;
    if (skillUse == GameEvent.SKILL_LIGHTNING) {
      skillName = "Use Lightning";
    } else if (skillUse == GameEvent.SKILL_UNDO_SHOT) {
      skillName = "Use Undo";
    } else if (skillUse == GameEvent.SKILL_ADD_BALLS) {
      skillName = "Use AddBall";
    }

    if (mode == Mode.Level) {
      m_Param["Level"] = levelID;
    } else if (mode == Mode.OneHundred) {
      m_Param["100 Balls"] = levelID;
    } else if (mode == Mode.Classic) {
      m_Param["Classic"] = levelID;
    }
    m_Analytic.PushEvent(skillName, 1, m_Param);
    Debug.Log(skillName + ":" + mode.ToString() + "," + levelID);
}//fed

public                   void          ShowFullAdsEvent(Mode mode){
    m_Param.Clear();
    if (mode == Mode.Level) {
      m_Param["Mode"] = "Level";
    } else if (mode == Mode.OneHundred) {
      m_Param["Mode"] = "100 Balls";
    } else if (mode == Mode.Classic) {
      m_Param["Mode"] = "Classic";
    }
    m_Analytic.PushEvent("Show Full Ads", 1, m_Param);
    Kochava.Tracker.SendEvent("Show Full Ads");
    Debug.Log("Log show full ads");
}//fed

   public                void               ClickPauseEvent(){
    m_Analytic.PushEvent("Pause", 1);
    Debug.Log("Log click pause");
}//fed

   public                void               ClickShopEvent(){
    m_Analytic.PushEvent("Go Shop", 1);
    Debug.Log("Log click shop");
 }//fed

public                   void          ClickContinueEventOld(Mode mode, int levelID){
    m_Param.Clear();
    if (mode == Mode.Level) {
      m_Param["Level"] = levelID;
    } else if (mode == Mode.OneHundred) {
      m_Param["100 Balls"] = levelID;
    } else if (mode == Mode.Classic) {
      m_Param["Classic"] = levelID;
    }
    m_Analytic.PushEvent("Use Continue", 1, m_Param);
    Debug.Log("Log Continue:" + mode.ToString() + "," + levelID);
}//fed

public                   void         ClickContinueEvent(Mode mode, int levelID, int continueCount){
    m_Param.Clear();
    if (mode == Mode.Level) {
      m_Param["Level"] = levelID;
    } else if (mode == Mode.OneHundred) {
      m_Param["100 Balls"] = levelID;
    } else if (mode == Mode.Classic) {
      m_Param["Classic"] = levelID;
    }
    m_Analytic.PushEvent("Use Continue " + continueCount, 1, m_Param);
    Debug.Log("Log Continue " + continueCount + ":" + mode.ToString() + "," + levelID);
}//fed

//purchase event
public                   void          BuyIAPEvent(string iapName, float price) {
    float priceProfit = price * .7f;
    m_Analytic.PushEvent("Buy " + iapName, priceProfit);
    Debug.Log("Log Buy " + iapName + ":" + priceProfit);

    //kochava
    Kochava.Tracker.SendEvent(new Kochava.Event(Kochava.EventType.Purchase) {
      price = priceProfit, name = iapName, currency = "USD"
    });
}//fed

private                  IEnumerator      IEPushTimePlay() {
    while (true) {
    yield return Archon.SwissArmyLib.Coroutines.BetterCoroutines.WaitForSecondsRealtime(60*5);

        Kochava.Tracker.SendEvent("Play");
    }
}//fed

private                 void            ShowRewardDoneEvent() {
    Debug.Log("Show reward");
    m_Analytic.PushEvent("Show Reward", 1);
}//fed

private                 void          ShopRewardDoneEvent() {
    Debug.Log("Show reward shop");
    m_Analytic.PushEvent("Show Reward Shop", 1);
    ShowRewardDoneEvent();
}//fed

private                 void          DailyRewardDoneEvent() {
    Debug.Log("Show reward daily");
    m_Analytic.PushEvent("Show Reward Daily", 1);
    ShowRewardDoneEvent();
}//fed

private                 void          GORewardDoneEvent() {
    Debug.Log("Show reward GO");
    m_Analytic.PushEvent("Show Reward GO", 1);
    ShowRewardDoneEvent();
}//fed

private                 void            RetryPauseEvent(){
    m_Param.Clear();
    int level = 0;
    if (m_Mode == Mode.Level) {
      level = m_LevelID + 1;
    }
    m_Param["Level"] = level;
    
    Debug.Log("Retry pause:" + level);
    m_Analytic.PushEvent("Retry Pause", 1, m_Param);
}//fed

private                 void            RetryGOEvent(){
    m_Param.Clear();
    int level = 0;
    if (m_Mode == Mode.Level) {
      level = m_LevelID + 1;
    }
    m_Param["Level"] = level;
    
    Debug.Log("Retry game over:" + level);
    m_Analytic.PushEvent("Retry Game Over", 1, m_Param);
}//fed

private                 void            ClickTabLB(){
    m_Analytic.PushEvent("Go Leaderboard Tab", 1);
}//fed

private                 void            ClickLBFBLogin(){
    m_Analytic.PushEvent("Facebook LB Login", 1);
}//fed

private                 void            ClickLBGuestLogin(){
    m_Analytic.PushEvent("Guest LB Login", 1);
}//fed

private                 void            ClickLeaderboard(Mode mode, LBType type) {
    m_Param.Clear();
    m_Param["Mode"] = mode.ToString();
    string eventName = "LB " + type.ToString();
    m_Analytic.PushEvent(eventName, 1, m_Param);
    Debug.Log(eventName + ":" + mode.ToString());
}//fed

private                 void        TutDone() {
    m_Param.Clear();
    m_Analytic.PushEvent("Tut Done", 1);
    Debug.Log("Tut done");
}//fed

private                 void      LogPreviewCount(int inScreen, int navBar) {
    m_Analytic.PushEvent("Shoot In-Screen", inScreen);
    m_Analytic.PushEvent("Shoot Nav-Bar", navBar);
}//fed
}}//endc
#endif
