/*
 * Turns game events into calls on the services manager that show or hide banners, interstitials
 * and rewarded ads, and grants rewards inside the ad callbacks. For an interstitial, OnEventRaise
 * stores the triggering event and sets a waiting flag. The ad's completion callback only sets a
 * done flag, and BehaviourUpdate raises the follow-up next-level or retry event on a later frame
 * once both flags are true. BehaviourStart must run before any event arrives, because it stores
 * the event controller and rolls the first game-over reward.
 */
using UnityEngine;

namespace DORLAVIA{
public class           AdsController : MonoBehaviour, IEventBehaviour, IEventListener{
//=====================================
           //===inspector
[SerializeField] UserData m_UserData= null;
[SerializeField] GameObject m_PauseAdPopup = null;
[SerializeField] TreasureRewardData m_RewardGO = null;

//===implementation

EventController m_EventController;

/// <summary>
/// Set when an interstitial is requested and cleared by BehaviourUpdate once the follow-up event
/// has been handled.
/// </summary>
bool        m_IsWaitCallback;
/// <summary>
/// Set from the ad completion callback, which may run outside the update loop. BehaviourUpdate
/// reads it on the next frame.
/// </summary>
bool        m_IsDoneShowAds;

GameEvent m_AdsGameEvent;
                                   /// <summary>
                                   /// Filled from the SET_AB_BANNER event that ABTestController
                                   /// raises.
                                   /// </summary>
                                   int abTestBanner = 0;

private const string ABTestFullAds = "ABTestFullAds";
/// <summary>
/// Read once at start. When it is 0, the pause, game-over, how-to-play-close and shop-close
/// branches return early.
/// </summary>
int m_MrecAd = 0;
/// <summary>
/// Recorded when the shop opens so that the close branch knows where the shop was opened from.
/// </summary>
PopupShopObjRaise m_PopupRaise;
public const int RUBY_REWARD_DAILY_SKILL = 50;

public void                      BehaviourFixedUpdate(float deltaTime){}//fed

public void                             BehaviourStart(EventController eventController){
   Singleton<ServicesManager>.instance.HideBannerBot();
   m_EventController = eventController;
   m_MrecAd = ServicesManager.ABTest().GetValue("ABTestMrec");
   // Rolls the reward up front, so GetCurrentReward already has a value when the first
   // REWARD_GO_CLICK completes.
   m_RewardGO.RandomReward();
}//BehaviourStart

public                   void                     BehaviourUpdate(){
   if(m_IsWaitCallback==true && m_IsDoneShowAds==true) {
         m_IsWaitCallback=false;
         m_IsDoneShowAds=false;

      // CLICK_MENU also passes through this flag path, but it matches neither check, so for it the
      // flags are only reset.
      if(m_AdsGameEvent == GameEvent.CLICK_NEXT_LEVEL_SHOW_AD)
         m_EventController.RaiseEvent(GameEvent.CLICK_NEXT_LEVEL, this);

      if(m_AdsGameEvent == GameEvent.CLICK_RETRY_GAME_OVER)
         m_EventController.RaiseEvent(GameEvent.CLICK_RETRY, this);
   }//if
}//fed BehaviourUpdate

public                   void                    OnEventRaise(GameEvent gameEvent, object sender, params object[] param){
   switch(gameEvent){
    case GameEvent.SET_AB_BANNER:
             abTestBanner = (int) param[0];
        break;
    case GameEvent.CLICK_MENU:
    case GameEvent.CLICK_NEXT_LEVEL_SHOW_AD:
    case GameEvent.CLICK_RETRY_GAME_OVER:
         // The callback sets a flag instead of raising the follow-up event itself, which keeps
         // that event on the update loop.
         System.Action OnFullAdsComplete = () => {
         m_IsDoneShowAds=true;};

       if (gameEvent == GameEvent.CLICK_MENU) {
          Singleton<ServicesManager>.instance.HideBannerBot();
          Singleton<ServicesManager>.instance.HideBannerTop();
        }

        // The done flag is reset before the ad call because, for no-ads users, the callback runs
        // synchronously at the else branch. Resetting it afterwards would lose that completion and
        // leave the flow stuck.
        m_IsWaitCallback=true;
        m_IsDoneShowAds=false;
        m_AdsGameEvent = gameEvent;
        if (!m_UserData.IsNoAds) {
          // The second callback raises LOG_SHOW_FULL_AD, which the analytics controller logs
          // together with the current mode.
          Singleton<ServicesManager>.instance.ShowFullAdsWithTime(60f, OnFullAdsComplete, ()=>{
            m_EventController.RaiseEvent(GameEvent.LOG_SHOW_FULL_AD, this);
          });
        } else {
          OnFullAdsComplete();
        }
     break;
    case GameEvent.TEST_START_NEW:
     Singleton<ServicesManager>.instance.HideBannerTop();
    if (!m_UserData.IsNoAds) {
      Singleton<ServicesManager>.instance.ShowBannerBot();
    }
     break;
    case GameEvent.REWARD_GO_CLICK:
      // The reward is granted only inside the success callback. The second argument is null, so
      // nothing happens when the ad fails or is skipped.
      Singleton<ServicesManager>.instance.ShowRewardAds(()=>{
        // Resets the interstitial timer after a rewarded view.
        Singleton<ServicesManager>.instance.ResetTimeFullAds();
        var reward = m_RewardGO.GetCurrentReward();
        m_UserData.ClaimReward(reward.type, reward.Amount);
        m_EventController.RaiseEvent(GameEvent.UPDATE_RUBY, this, m_UserData.Ruby);
        m_EventController.RaiseEvent(GameEvent.REWARD_GO_DONE, this);
        m_EventController.RaiseEvent(GameEvent.SHOW_REWARD_EFFECT, this, reward.type, reward.Amount);
      }, null);
    break;
   case GameEvent.RUBY_REWARD_CLICK:
   Singleton<ServicesManager>.instance.ShowRewardAds(()=>{
        // The sender must be an IapItem. Because the cast runs inside the callback, a wrong sender
        // throws only once the ad completes.
        IapItem item = (IapItem) sender;
        m_UserData.Ruby += item.Ruby;
        m_EventController.RaiseEvent(GameEvent.UPDATE_RUBY, this, m_UserData.Ruby);
        m_EventController.RaiseEvent(GameEvent.AFTER_REWARD_DONE, this, item.Ruby);
        m_EventController.RaiseEvent(GameEvent.SHOW_REWARD_EFFECT, this, RewardType.Ruby, item.Ruby);
    }, null);
    break;
    case GameEvent.REWARD_DAILY_CLICK: 
        // The amount is read now and captured by the closure, so a later event cannot change what
        // this ad grants.
        int rubyReward = (int)param[0];
        Singleton<ServicesManager>.instance.ShowRewardAds(()=>{
          m_UserData.Ruby += rubyReward;
          m_EventController.RaiseEvent(GameEvent.UPDATE_RUBY, this, m_UserData.Ruby);
          m_EventController.RaiseEvent(GameEvent.REWARD_DAILY_DONE, this);
          m_EventController.RaiseEvent(GameEvent.SHOW_REWARD_EFFECT, this, RewardType.Ruby, rubyReward);
        }, null);
    break;
     case GameEvent.CLICK_RETRY_PAUSE:
     break;
     case GameEvent.CLICK_CLOSE_PAUSE:
        Singleton<ServicesManager>.instance.HideBannerTop();
        if (!m_UserData.IsNoAds) {
          Singleton<ServicesManager>.instance.ShowBannerBot();
        }
  
     break;
     
     case GameEvent.TEST_GAME_OVER:
      case GameEvent.TEST_WIN:
      case GameEvent.CLICK_PAUSE:
        // No-ads users keep their current banner state on pause, win and game over.
        if (m_UserData.IsNoAds) {
          return;
        }
       Singleton<ServicesManager>.instance.HideBannerBot();
       Singleton<ServicesManager>.instance.ShowBannerTop();
       if (m_MrecAd == 0 || Application.internetReachability == NetworkReachability.NotReachable || m_UserData.IsNoAds) {
         return;
       }
     break;

     case GameEvent.CLICK_HTP:
     break;
     case GameEvent.CLICK_CLOSE_HTP:
      if (m_PauseAdPopup.activeSelf) {
        if (m_MrecAd == 0 || Application.internetReachability == NetworkReachability.NotReachable || m_UserData.IsNoAds) {
          return;
        }
      }

     break;
     
     case GameEvent.OPEN_POPUP_SHOP:
      m_PopupRaise = (PopupShopObjRaise) param[0];
     break;

     case GameEvent.CLOSE_POPUP_SHOP:
        if (m_MrecAd == 0 || Application.internetReachability == NetworkReachability.NotReachable || m_UserData.IsNoAds) {
          return;
        }
        // Shops opened from Playing or Continue return here, the same as when MREC is off or there
        // is no network.
        if (m_PopupRaise == PopupShopObjRaise.Playing || m_PopupRaise == PopupShopObjRaise.Continue) {
          return;
        }
     break;
     
     case GameEvent.ACTIVE_NO_ADS:
       Singleton<ServicesManager>.instance.HideBannerBot();
       Singleton<ServicesManager>.instance.HideBannerTop();
     break;
     
     case GameEvent.RANDOM_REWARD_GO:
       // Rolls a new game-over reward and broadcasts its type and amount so that the UI can show
       // it before the next claim.
       m_RewardGO.RandomReward();
       var nextReward = m_RewardGO.GetCurrentReward();
       m_EventController.RaiseEvent(GameEvent.SET_REWARD_GO, this, nextReward.type, nextReward.Amount);
     break;
   }//swh ----------
}//fed OnEventRaised
}}//endc
