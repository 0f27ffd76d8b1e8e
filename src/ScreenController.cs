/*
 * Drives the game's menu and in-game UI from events: a central EventController delivers GameEvent
 * values to OnEventRaise, which switches screens and popups, selects tabs, spends skills and
 * rubies, and runs the continue-after-loss flow, usually raising follow-up events back through the
 * same controller. BehaviourStart must run before any event arrives, because it stores the
 * controller, measures the tab bar to precompute big-tab and divider positions for the SwipeMenu,
 * and reads the A/B test values that choose between popup variants. User currency and skill counts
 * live in the shared UserData, and ReloadData refreshes the bottom-panel counts from it after
 * every change. RubyFormat shortens large ruby amounts for display.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace DORLAVIA
{
    /// <summary>
    /// Lives on a scene object and acts as listener, behaviour and swipe-tab chooser at once, so
    /// all tab, popup and skill state for both screens is kept in this one component.
    /// </summary>
    public class ScreenController : MonoBehaviour, IEventListener, IEventBehaviour, IChooseSwipeTab
    {
        [Header("Screen")]
        [SerializeField] GameObject m_IngameScreen;
        [SerializeField] GameObject m_MenuScreen;
        int indexScreen;

        [Header("PlayArea")]
        [SerializeField] RectTransform m_RectPlayArea;
        [SerializeField] BoxCollider2D m_PlayArea;

        [Header("Popup")]
        [SerializeField] GameObject m_PausePopup;
        [SerializeField] GameObject m_PauseAdPopup;
        [SerializeField] GameObject m_SettingPopup;
        [SerializeField] GameObject m_ContinuePopup;
        [SerializeField] GameObject m_ContinuePopupOld;
        [SerializeField] GameObject m_ConfirmPopup;

        [Header("Tab")]
        [SerializeField] GameObject m_Tab;
        /// <summary>
        /// Indexed by tab index in OnClickTab, so each must hold at least as many sprites as there
        /// are small tab buttons; m_BigTabName below follows the same rule.
        /// </summary>
        [SerializeField] Sprite[] m_BigTabSpr;
        [SerializeField] Sprite[] m_BigTabName;

        [Header("Warning")]
        [SerializeField] WarningEffect m_WarningEffect;
        [SerializeField] WarningConfig m_WarningConfig;

        [Header("ContinueConfig")]
        [SerializeField] ContinueConfig m_ContinueConfig;
        /// <summary>
        /// Countdown component of m_ContinuePopup, found in BehaviourStart and given CloseContinue
        /// as its callback; m_ContinueCountOld below does the same for the one-continue popup.
        /// </summary>
        ContinueCount m_ContinueCount;
        
        [Header("ContinueConfigOld")]
        [SerializeField] ContinueConfig m_ContinueConfigOld;
        ContinueCount m_ContinueCountOld;

        GameObject m_SmallTabParent;      
        [SerializeField] GameObject m_BigTab;
        [SerializeField] RectTransform m_BigTabRect;
        Image m_BigTabImg;
        Image m_BigTabNameImg;
        /// <summary>
        /// Filled in BehaviourStart from the EventButton children of the tab bar's fourth child, so
        /// m_TabNum equals the number of those buttons.
        /// </summary>
        GameObject[] m_SmallTabs;
        Vector2[] m_BigTabPos;
        int m_TabNum;

        /// <summary>
        /// Public static and mutable; the undo and add-ball skills cost SKILL_PRICE rubies, and the
        /// lightning skill costs LIGHTNING_PRICE.
        /// </summary>
        public static int SKILL_PRICE = 100;
        public static int LIGHTNING_PRICE = 200;
        [Header("Ingame Bot Panel")]
        [SerializeField] GameObject m_BeforeShot;
        [SerializeField] GameObject m_AfterShot;
        [SerializeField] Text m_LightningCount;
        [SerializeField] Text m_AddBallCount;
        [SerializeField] Text m_UndoCount;
        [SerializeField] GameObject m_LightningPrice;
        [SerializeField] GameObject m_AddBallPrice;
        [SerializeField] GameObject m_UndoPrice;

        [SerializeField] SwipeMenu m_SwipeTab;

        [Header("Background")]
        [SerializeField] Image m_Background;
        [SerializeField] Sprite m_MenuBG;
        [SerializeField] Sprite m_IngameBG;

        [Header("Top Panel")]
        [SerializeField] Text m_UserRubyMenu;
        [SerializeField] Text m_UserRubyIngame;
        [SerializeField] UserData m_UserData;
        [SerializeField] GameObject m_LogoTop;
        [SerializeField] GameObject m_LogoBot;
        [SerializeField] GameObject m_LogoMainMenu;

        [Header("Effect")]
        [SerializeField] EffectReward m_EffectReward;

        RectTransform m_ContinueBtn;
        RectTransform m_ContinueBtnOld;
        Tween m_ButtonTween;

        /// <summary>
        /// Icon scale captured once at start, so each tab click resets to it before the bounce
        /// tween and repeated clicks don't keep enlarging the icon.
        /// </summary>
        Vector3 m_BigIconStartScale;

        /// <summary>
        /// Divider positions indexed [selected tab, divider], one row for each possible big-tab
        /// slot; built in BehaviourStart and handed to the SwipeMenu.
        /// </summary>
        Vector2[,] m_LinePos;
        RectTransform[] m_LineRect;

        /// <summary>
        /// Records which screen opened the shop; when the shop closes with the value Continue, the
        /// continue popup is shown again.
        /// </summary>
        PopupShopObjRaise m_ObjRaise;
        EventController m_EventController;

        /// <summary>
        /// A/B test values read in BehaviourStart: m_MrecAd 0 keeps the pause popup free of ads,
        /// m_AbBanner 0 shows the top logo instead of the bottom one, and m_AbContinue 0 selects
        /// the one-continue popup over the three-continue one.
        /// </summary>
        int m_MrecAd;
        int m_AbBanner;
        GameObject m_RemoveAdsBtn;
        GameObject m_RemoveAdsBtn2;

        int m_AbContinue;
    
        /// <summary>
        /// Central dispatch: each GameEvent maps to one UI action, and several cases raise further
        /// events through m_EventController, so this must not run before BehaviourStart has stored
        /// the controller.
        /// </summary>
        public void OnEventRaise(GameEvent gameEvent, object sender, params object[] param)
        {
            switch (gameEvent)
            {
                case GameEvent.CLICK_TAB_SHOP:
                    OnClickTab(0);
                    break;
                case GameEvent.CLICK_TAB_100_BALL:
                    OnClickTab(1);
                    break;
                case GameEvent.CLICK_TAB_LEVEL:
                    OnClickTab(2);
                    break;
                case GameEvent.CLICK_TAB_CLASSIC:
                    OnClickTab(3);
                    break;
                case GameEvent.CLICK_TAB_BALL:
                    OnClickTab(4);
                    break;
                case GameEvent.CLICK_TAB_LB:
                    OnClickTab(4);
                    break;
                case GameEvent.CLICK_SETTING:
                    ShowSettingPopup();
                    // Opening settings or pause raises TEST_PAUSE, and the matching close cases
                    // below raise TEST_RESUME, so each open must be paired with a close.
                    m_EventController.RaiseEvent(GameEvent.TEST_PAUSE, this, null);
                    break;
                case GameEvent.CLICK_PAUSE:
                    {
                        Debug.Log("Click pause");
                        ShowPausePopup();
                        m_EventController.RaiseEvent(GameEvent.TEST_PAUSE, this, null);

                    }
                    break;
                case GameEvent.TEST_START_NEW:
                    {
                        HideWarning();
                        GoInGame();
                        SetBotPanel(true);
                        // A new game resets both continue counters and the bonus damage, so every
                        // run starts with its full number of paid continues.
                        m_ContinueConfig.Count = 0;
                        m_ContinueConfigOld.Count = 0;
                        Systems.HitPoint.BonusDam = 0;
                    }
                    break;
                case GameEvent.CLICK_MENU:
                    Time.timeScale = 1f;
                    HideWarning();
                    OnClickMenu();
                    break;
                case GameEvent.CLICK_CLOSE_PAUSE:
                    HidePausePopup();
                    m_EventController.RaiseEvent(GameEvent.TEST_RESUME, this, null);
                    break;
                case GameEvent.CLICK_CLOSE_SETTING:
                    HideSettingPopup();
                    m_EventController.RaiseEvent(GameEvent.TEST_RESUME, this, null);
                    break;
                case GameEvent.TEST_SHOT_BALL:
                    SetBotPanel(false);
                    HideWarning();
                    break;
                case GameEvent.CLICK_SKILL_UNDO:
                    UseSkillUndo();
                    break;
                case GameEvent.CLICK_SKILL_LIGHTNING:
                    UseSkillLightning();
                    break;
                case GameEvent.CLICK_SKILL_ADDBALL:
                    UseSkillAddBall();
                    break;
                case GameEvent.TEST_NEXT_TURN:
                    {
                        SetBotPanel(true);
                        Systems.HitPoint.BonusDam = 0;
                    }
                    break;
                case GameEvent.CLICK_RETRY:
                    {
                        HidePausePopup();
                        break;
                    }
                case GameEvent.SHOW_WARNING:
                    {
                        ShowWarning();
                    }
                    break;
                case GameEvent.SHOW_CONTINUE:
                    {
                        // The continue popup, and the click and shop-close handling below, all
                        // take the same branch on m_AbContinue, so the counter advanced is always
                        // the one whose popup is showing.
                        if (m_AbContinue == 0)
                        {
                            ShowContinueOld();
                        }
                        else
                        {
                            ShowContinue();
                        }
                        HideWarning();
                    }
                    break;
                case GameEvent.CLOSE_CONTINUE:
                    {
                        CloseContinue();
                    }
                    break;
                case GameEvent.CLICK_CONTINUE:
                    {
                        if (m_AbContinue == 0)
                        {
                            CheckRubyWhenContinueClickOld();
                        }
                        else
                        {
                            CheckRubyWhenContinueClick();
                        }
                    }
                    break;
                case GameEvent.UPDATE_RUBY:
                    {
                        // param[0] must be an int holding the new ruby total; the skill and
                        // continue methods raise this event with m_UserData.Ruby.
                        UpdateRubyText((int) param[0]);
                    }
                    break;
                case GameEvent.CLOSE_POPUP_SHOP:
                    {
                        // If the shop was opened from a continue attempt with too few rubies, the
                        // continue popup comes back so the player can retry with the new balance.
                        if (m_ObjRaise == PopupShopObjRaise.Continue)
                        {
                            if (m_AbContinue == 0)
                            {
                                ShowContinueOld();
                            }
                            else
                            {
                                ShowContinue();
                            }
                        }
                        ReloadData();
                    }
                    break;
                case GameEvent.OPEN_POPUP_SHOP:
                    // param[0] must be a PopupShopObjRaise; OpenPopupShop raises this event
                    // itself, so the origin is recorded here before the shop closes.
                    m_ObjRaise = (PopupShopObjRaise) param[0];
                    break;
                case GameEvent.CLICK_FACEBOOK:
                    // Opens the fixed page in the system browser through Unity's
                    // Application.OpenURL.
                    Application.OpenURL("https://www.facebook.com/examplegamestudio/");
                    break;
                case GameEvent.ACTIVE_NO_ADS:
                    ActiveNoAds();
                    break;
                case GameEvent.HIDE_LOGO_AFTER_LOADED_AD:
                    {
                        // After an ad loads, the bottom logo stays visible only for users who
                        // bought no-ads.
                        if(m_UserData.IsNoAds) m_LogoBot.SetActive(true);
                        else m_LogoBot.SetActive(false);
                    }
                    break;
                case GameEvent.SHOW_LOGO_AD_LOAD_FAIL:
                    {
                        m_LogoBot.SetActive(true);
                    }
                    break;
                case GameEvent.SHOW_REWARD_EFFECT:
                    // param[0] must be a RewardType and param[1] an int, which are passed on to
                    // the reward effect.
                    m_EffectReward.Show((RewardType) param[0], (int) param[1]);
                    break;
                case GameEvent.HIDE_REWARD_EFFECT:
                    m_EffectReward.Hide();
                    break;
            }
        }

        /// <summary>
        /// Setup order matters: the controller is stored first because OnClickMenu and the events
        /// raised near the end use it, and the tab geometry is measured before the SwipeMenu
        /// receives it.
        /// </summary>
        public void BehaviourStart(EventController eventController)
        {
            m_EventController = eventController;
            HidePausePopup();
            HideSettingPopup();

            FixPlayArea();

            RectTransform containerTransform = m_Tab.GetComponent<RectTransform>();
            float containerTransformWidth = containerTransform.rect.width;
            float containerTransformHeight = containerTransform.rect.height;

            // Tab hierarchy is fixed by child index: child 2 holds the divider lines and child 3
            // holds the small tab buttons.
            m_SmallTabParent = m_Tab.transform.GetChild(3).gameObject;
            EventButton[] smallTabBtns = m_SmallTabParent.transform.GetComponentsInChildren<EventButton>();
            m_TabNum = smallTabBtns.Length;
            m_SmallTabs = new GameObject[m_TabNum];
            for (int i = 0; i < m_TabNum; i++)
            {
                m_SmallTabs[i] = smallTabBtns[i].gameObject;
            }

            // Reads the first small tab's width, so at least one small tab button must exist.
            float smallTabRectWidth = m_SmallTabs[0].GetComponent<RectTransform>().rect.width;
            float bigTabWidth = m_BigTabRect.rect.width;
            m_BigTabPos = new Vector2[m_TabNum];
            float posY = m_BigTabRect.anchoredPosition.y;
            for (int i = 0; i < m_TabNum; i++)
            {
                // Big-tab x centre for tab i, measured from the left edge of the bar: width 1080,
                // big 300, small 195 gives -540+150 = -390 for tab 0 and -390+2*195 = 0 for tab 2.
                m_BigTabPos[i] = new Vector2(-containerTransformWidth/2 + bigTabWidth/2 + i*smallTabRectWidth, posY);
            }

            //Big Tab Initiate
            m_BigTabImg = m_BigTab.transform.GetChild(0).GetChild(0).GetComponent<Image>();
            m_BigTabNameImg = m_BigTab.transform.GetChild(1).GetComponent<Image>();
            m_BigIconStartScale = m_BigTabImg.transform.localScale;

            //Small Tab Initiate
            Transform lineParent = m_Tab.transform.GetChild(2);
            m_LineRect = new RectTransform[lineParent.childCount];
            // One row more than there are dividers, because with L dividers there are L+1 tab
            // slots the big tab can occupy.
            m_LinePos = new Vector2[m_LineRect.Length + 1, m_LineRect.Length];
            //Find Line Rect Transform in child of Tab
            for (int i = 0; i < m_LineRect.Length; i++)
            {                
                m_LineRect[i] = lineParent.GetChild(i).GetComponent<RectTransform>();
            }
            float pointY = lineParent.GetComponent<RectTransform>().anchoredPosition.y;
            //Set Position Line Rect
            for (int i = 0; i < m_LineRect.Length + 1; i++)
            {
                for (int j = 0; j < m_LineRect.Length; j++)
                {
                    int indexLeft = i;
                    int indexRight = m_LineRect.Length - i;
                    if(j >= i)
                    {
                        // Divider j sits at the right edge of small tab j, shifted right by the
                        // big tab's extra width once the big tab is at or left of it; this
                        // simplifies to -W/2 + bigWidth + smallWidth*j. With W 1080, big 300,
                        // small 195 and i 2, divider 2 lands at -540+300+390 = 150.
                        m_LinePos[i, j] = new Vector2(-containerTransformWidth/2 + smallTabRectWidth*indexLeft  + bigTabWidth + smallTabRectWidth*(j-i), pointY);
                    }
                    else 
                    {
                        // Dividers left of the big tab only have small tabs before them: for
                        // divider 1 with the numbers above, -540 + 195*2 = -150.
                        m_LinePos[i, j] = new Vector2(-containerTransformWidth/2 + smallTabRectWidth*(j+1), pointY);
                    }
                }
            }

            Camera cam = CameraHelper.MainCam;
            float heightToWidth = 1f * Screen.height / Screen.width;
            // Portrait ratios between about 1.37 and 1.77, such as 3:2 or 16:10, are letterboxed
            // to 9:16: a 1600x2560 screen (ratio 1.6) gets a width of 2560/16*9 = 1440.
            if (heightToWidth < 1.7666667f && heightToWidth > 1.3666667f)
            {
                float correctWidth = Screen.height / 16f * 9f;
                cam.aspect = 0.5625f; // 9/16
                // The swipe menu is initialised again a frame later by IEDelayInitSwipeMenu, so it
                // also sees the new resolution and not only the one in effect now.
                Screen.SetResolution((int)correctWidth, Screen.height, true);
                StartCoroutine(IEDelayInitSwipeMenu());
            }

            // Screens taller than 17:9 (ratio above about 1.89) hide the main-menu logo.
            if (heightToWidth > 17f / 9f) //Ipad
            {
                m_LogoMainMenu.SetActive(false);
            }

            m_SwipeTab.Init(this);
            m_SwipeTab.SetBotTab(m_BigTabRect, m_BigTabPos);
            m_SwipeTab.SetLine(m_LineRect, m_LinePos);
            m_WarningEffect.Init(m_WarningConfig);

            // Shows the menu screen and selects the tab at the SwipeMenu's MinTabIndex, then
            // raises CLICK_TAB_LEVEL.
            OnClickMenu();
            m_EventController.RaiseEvent(GameEvent.CLICK_TAB_LEVEL, this, null);
            m_ContinueBtn = m_ContinuePopup.transform.GetChild(0).GetChild(3).GetComponent<RectTransform>();
            m_ContinueBtnOld = m_ContinuePopupOld.transform.GetChild(0).GetChild(3).GetComponent<RectTransform>();

            // Until these lines run, all three A/B values are 0, which selects the plain pause
            // popup, the old continue popup and the top logo.
            m_MrecAd = ServicesManager.ABTest().GetValue("ABTestMrec");
            m_AbBanner = ServicesManager.ABTest().GetValue("ABTestBanner");
            m_AbContinue = ServicesManager.ABTest().GetValue("ABTestContinue");
            m_ContinueCount = m_ContinuePopup.GetComponent<ContinueCount>();
            // Both countdowns get CloseContinue as their callback, which leads to TEST_GAME_OVER.
            m_ContinueCount.Init(m_ContinueConfig, CloseContinue, m_AbContinue);
            m_ContinueCountOld = m_ContinuePopupOld.GetComponent<ContinueCount>();
            m_ContinueCountOld.Init(m_ContinueConfigOld, CloseContinue, m_AbContinue);
            if(m_AbBanner == 0)
            {
                m_LogoTop.SetActive(true);
                m_LogoBot.SetActive(false);
            }
            else 
            {
                m_LogoTop.SetActive(false);
                m_LogoBot.SetActive(true);
            }

            // Remove-ads buttons are found by position: the eighth child under the first child of
            // each pause popup.
            m_RemoveAdsBtn = m_PausePopup.transform.GetChild(0).GetChild(7).gameObject;
            m_RemoveAdsBtn2 = m_PauseAdPopup.transform.GetChild(0).GetChild(7).gameObject;
            m_RemoveAdsBtn.GetComponent<IapNoAdsUI>().SetData();
            m_RemoveAdsBtn2.GetComponent<IapNoAdsUI>().SetData();
        }

        /// <summary>
        /// Waits one frame, then re-initialises the swipe menu and points CameraHelper at
        /// Camera.main again; started only when the resolution was changed.
        /// </summary>
        IEnumerator IEDelayInitSwipeMenu()
        {
            yield return null;
            m_SwipeTab.Init(this);
            CameraHelper.SetMainCam(Camera.main);
        }

        /// <summary>
        /// Sizes and places the 2D play-area collider in world units to match the UI play-area
        /// rect, so it depends on CameraHelper's camera size and on the AspectRatioScaler having
        /// updated the rect first.
        /// </summary>
        void FixPlayArea()
        {
            m_RectPlayArea.GetComponent<AspectRatioScaler>().UpdateRect();
            Vector2 parentSize = m_RectPlayArea.parent.GetComponent<RectTransform>().rect.size;
            Debug.Log("p width: " + parentSize.x);
            Debug.Log("p height: " + parentSize.y);
            Vector2 rectSize = m_RectPlayArea.rect.size;
            Debug.Log("r width: " + rectSize.x);
            Debug.Log("r height: " + rectSize.y);
            Debug.Log("MainCamWidth: " + CameraHelper.MainCamWidth);
            Debug.Log("MainCamHeight: " + CameraHelper.MainCamHeight);
            Vector2 size = Vector2.zero;
            // Converts UI size to world size as a share of the parent: camera width 5.625, rect
            // 900, parent 1080 gives 5.625*900/1080 = 4.6875 units, then multiplied by the rect's
            // local scale.
            size.x = CameraHelper.MainCamWidth * rectSize.x / parentSize.x;
            size.y = CameraHelper.MainCamHeight * rectSize.y / parentSize.y;

            Debug.Log("scale: " + m_RectPlayArea.localScale, m_RectPlayArea);
            size.x *= m_RectPlayArea.localScale.x;
            size.y *= m_RectPlayArea.localScale.y;
            Debug.Log("width: " + size.x);
            Debug.Log("height: " + size.y);

            // Copies only x and y from the rect's world position, so the collider keeps its own z.
            Vector3 pos = m_PlayArea.transform.position;
            pos.x = m_RectPlayArea.position.x;
            pos.y = m_RectPlayArea.position.y;
            m_PlayArea.transform.position = pos;
            m_PlayArea.size = size;
        }

        /// <summary>
        /// A matchWidthOrHeight of 0.83 makes the CanvasScaler scale mostly by height and partly by
        /// width.
        /// </summary>
        void FixCanvasScaler(GameObject canvasObj)
        {
            CanvasScaler scaler = canvasObj.GetComponent<CanvasScaler>();
            scaler.matchWidthOrHeight = 0.83f;
        }

        public void BehaviourUpdate()
        {
        }
        
        public void BehaviourFixedUpdate(float deltaTime)
        {

        }

        void HideAllPopup() 
        {
            m_PausePopup.SetActive(false);
            m_PauseAdPopup.SetActive(false);
            m_SettingPopup.SetActive(false);
        }

        void ShowPausePopup()
        {
            // The plain pause popup is used when the MREC test is off, the device is offline, or
            // the user owns no-ads; otherwise the ad version opens.
            if((m_MrecAd == 0) || (Application.internetReachability == NetworkReachability.NotReachable) || m_UserData.IsNoAds)

            {
                m_PausePopup.SetActive(true);
                m_RemoveAdsBtn.SetActive(!m_UserData.IsNoAds);
            }
            else
            {
                m_PauseAdPopup.SetActive(true);
                m_RemoveAdsBtn2.SetActive(!m_UserData.IsNoAds);
            }
        }

        void HidePausePopup()
        {
            m_PausePopup.SetActive(false);
            m_PauseAdPopup.SetActive(false);
        }

        void ShowSettingPopup()
        {
            m_SettingPopup.SetActive(true);
        }

        void HideSettingPopup()
        {
            m_SettingPopup.SetActive(false);
        }

        /// <summary>
        /// indexTab must be a valid index into the small tabs and both sprite arrays; every small
        /// tab is shown first, so only the newly selected one is hidden and replaced by the big
        /// tab.
        /// </summary>
        public void OnClickTab(int indexTab)
        {
            for (int i = 0; i < m_SmallTabs.Length; i++)
            {
                m_SmallTabs[i].SetActive(true);
            }
            indexScreen = indexTab;
            // Moving the big tab to sibling index indexTab puts it in the selected tab's place in
            // the sibling order.
            m_BigTab.transform.SetSiblingIndex(indexTab);
            m_SmallTabs[indexTab].SetActive(false);
            m_BigTabImg.sprite = m_BigTabSpr[indexTab];
            m_BigTabImg.transform.localScale = m_BigIconStartScale;
            Vector3 targetScale = m_BigIconStartScale * 1.2f;
            // Grows the icon to 1.2x over 0.1 seconds and back (two Yoyo loops), starting from the
            // scale reset just above.
            m_BigTabImg.transform.DOScale(targetScale, 0.1f).SetLoops(2, LoopType.Yoyo);
            // Resizes the image to the new sprite's pixel size, since tab icons may differ in
            // size.
            m_BigTabImg.SetNativeSize();
            m_BigTabNameImg.sprite = m_BigTabName[indexTab];
            // Tells the SwipeMenu which tab is now selected; OnClickMenu later reads it back
            // through MinTabIndex.
            m_SwipeTab.SetMinTabIndex(indexTab);
        }

        void OnClickMenu()
        {
            m_IngameScreen.SetActive(false);
            m_MenuScreen.SetActive(true);
            m_PausePopup.SetActive(false);
            m_PauseAdPopup.SetActive(false);
            // Selects the tab through an event, not by calling OnClickTab directly, so other
            // listeners also hear about it.
            ChooseTabBySwipeIndex(m_SwipeTab.MinTabIndex);
            m_Background.sprite = m_MenuBG;
            ReloadData();
        }

        void GoInGame()
        {
            m_IngameScreen.SetActive(true);
            m_MenuScreen.SetActive(false);
            m_Background.sprite = m_IngameBG;
            ReloadData();
        }

        /// <summary>
        /// The before-shot and after-shot panels are always set to opposite states, so exactly one
        /// of them is active.
        /// </summary>
        void SetBotPanel(bool isBeforeShot)
        {
            m_BeforeShot.SetActive(isBeforeShot);
            m_AfterShot.SetActive(!isBeforeShot);
        }

        /// <summary>
        /// Index 4 raises CLICK_TAB_LB, which OnEventRaise handles as tab 4; every index other than
        /// 0 to 4, including negatives, falls back to the level tab.
        /// </summary>
        public void ChooseTabBySwipeIndex(int index)
        {
            GameEvent gameEvent;
            switch (index)
            {
                case 0:
                    gameEvent = GameEvent.CLICK_TAB_SHOP;
                    break;
                case 1:
                    gameEvent = GameEvent.CLICK_TAB_100_BALL;
                    break;
                case 2:
                default:
                    gameEvent = GameEvent.CLICK_TAB_LEVEL;
                    break;
                case 3:
                    gameEvent = GameEvent.CLICK_TAB_CLASSIC;
                    break;
                case 4:
                    gameEvent = GameEvent.CLICK_TAB_LB;
                    break;
            }
            // Raised with false as its only parameter.
            m_EventController.RaiseEvent(gameEvent, this, false);
        }

        void ShowWarning()
        {
        }

        void HideWarning()
        {
        }

        /// <summary>
        /// With at most three continues, Count 0 to 2 shows the popup at that step's content and
        /// Count 3 ends the game at once.
        /// </summary>
        void ShowContinue()
        {
            if(m_ContinueConfig.Count < 3)
            {
                m_ContinueCount.SetContinueContent(m_ContinueConfig.Count);
                m_ContinuePopup.SetActive(true);
                m_ContinueCount.StartCount();
                // The tween is kept so that closing, continuing or opening the shop can stop the
                // button animation.
                m_ButtonTween = GeneralTween.TweeningButton(m_ContinueBtn, Vector3.one);
                
            }
            else 
            {
                // Unlike CloseContinue, this path doesn't touch the popups or the countdown, since
                // neither was started.
                m_EventController.RaiseEvent(GameEvent.TEST_GAME_OVER, this);
            }
        }

        /// <summary>
        /// The old variant allows a single continue: only Count 0 shows the popup.
        /// </summary>
        void ShowContinueOld()
        {
            if(m_ContinueConfigOld.Count < 1)
            {
                m_ContinueCountOld.SetContinueContent(m_ContinueConfigOld.Count);
                m_ContinuePopupOld.SetActive(true);
                m_ContinueCountOld.StartCount();
                m_ButtonTween = GeneralTween.TweeningButton(m_ContinueBtnOld, Vector3.one);
                
            }
            else 
            {
                m_EventController.RaiseEvent(GameEvent.TEST_GAME_OVER, this);
            }
        }

        /// <summary>
        /// Hides and stops both variants whichever one is showing, then ends the game; it is also
        /// the countdown callback given in BehaviourStart.
        /// </summary>
        void CloseContinue()
        {
            m_ContinuePopup.SetActive(false);
            m_ContinueCount.StopCount();
            m_ContinuePopupOld.SetActive(false);
            m_ContinueCountOld.StopCount();
            m_EventController.RaiseEvent(GameEvent.TEST_GAME_OVER, this, null);
            if (m_ButtonTween != null)
            {
                m_ButtonTween.Kill();
            }
        }

        void CheckRubyWhenContinueClickOld()
        {
            // Looks up the price at the current Count, so Contents must have an entry for every
            // Count at which the popup can show (index 0 here, 0 to 2 in the three-continue
            // variant).
            if(m_UserData.Ruby >= m_ContinueConfigOld.Contents[m_ContinueConfigOld.Count].Price)
            {
                m_UserData.Ruby -= m_ContinueConfigOld.Contents[m_ContinueConfigOld.Count].Price;
                m_EventController.RaiseEvent(GameEvent.UPDATE_RUBY, this, m_UserData.Ruby);
                ContinueAfterLoseOld();
            }
            else 
            {
                // Not enough rubies: the shop opens tagged Continue and the countdown and button
                // tween stop, but the popup stays active; when the shop closes, ShowContinueOld
                // restarts the countdown.
                OpenPopupShop(PopupShopObjRaise.Continue);
                m_ContinueCountOld.StopCount();
                if (m_ButtonTween != null)
                {
                    m_ButtonTween.Kill();
                }
            }
        }

        /// <summary>
        /// Same as the old variant but with the three-continue config, so the price depends on how
        /// many continues were already bought.
        /// </summary>
        void CheckRubyWhenContinueClick()
        {
            if(m_UserData.Ruby >= m_ContinueConfig.Contents[m_ContinueConfig.Count].Price)
            {
                m_UserData.Ruby -= m_ContinueConfig.Contents[m_ContinueConfig.Count].Price;
                m_EventController.RaiseEvent(GameEvent.UPDATE_RUBY, this, m_UserData.Ruby);
                ContinueAfterLose();
            }
            else 
            {
                OpenPopupShop(PopupShopObjRaise.Continue);
                m_ContinueCount.StopCount();
                if (m_ButtonTween != null)
                {
                    m_ButtonTween.Kill();
                }
            }
        }

        void ContinueAfterLose()
        {
            m_ContinuePopup.SetActive(false);
            m_ContinueCount.StopCount();
            if (m_ButtonTween != null)
            {
                m_ButtonTween.Kill();
            }
            // The event carries the count before the increment, so the first continue reports 0.
            m_EventController.RaiseEvent(GameEvent.CONTINUE_AFTER_LOSE, this, m_ContinueConfig.Count);
            // The third continue (Count 2) also sets bonus damage to 1; TEST_NEXT_TURN and
            // TEST_START_NEW set it back to 0.
            if(m_ContinueConfig.Count == 2) 
            {
                Systems.HitPoint.BonusDam = 1;
            }
            m_ContinueConfig.Count ++;
        }

        void ContinueAfterLoseOld()
        {
            m_ContinuePopupOld.SetActive(false);
            m_ContinueCountOld.StopCount();
            if (m_ButtonTween != null)
            {
                m_ButtonTween.Kill();
            }
            m_EventController.RaiseEvent(GameEvent.CONTINUE_AFTER_LOSE, this, m_ContinueConfigOld.Count);
            m_ContinueConfigOld.Count ++;
        }

        /// <summary>
        /// Refreshes the skill counters from UserData; it is called after every skill use and
        /// screen change so the panel matches the stored counts.
        /// </summary>
        void ReloadData()
        {
            m_LightningCount.text = m_UserData.LightningSkillCount.ToString();
            m_AddBallCount.text = m_UserData.AddBallSkillCount.ToString();
            m_UndoCount.text = m_UserData.UndoSkillCount.ToString();

            // Each skill shows its count when at least one is owned and its ruby price when none
            // is, never both.
            bool isLightning = m_UserData.LightningSkillCount > 0;
            bool isAddBall = m_UserData.AddBallSkillCount > 0;
            bool isUndo = m_UserData.UndoSkillCount > 0;

            m_LightningCount.gameObject.SetActive(isLightning);
            m_LightningPrice.SetActive(!isLightning);

            m_AddBallCount.gameObject.SetActive(isAddBall);
            m_AddBallPrice.SetActive(!isAddBall);

            m_UndoCount.gameObject.SetActive(isUndo);
            m_UndoPrice.SetActive(!isUndo);
        }

        /// <summary>
        /// Spends an owned undo first, then SKILL_PRICE rubies, and otherwise opens the shop tagged
        /// Playing; both paid paths bring back the before-shot panel, since the shot is undone.
        /// </summary>
        void UseSkillUndo()
        {
            if (m_UserData.UndoSkillCount > 0)
            {
                SetBotPanel(true);
                m_UserData.UndoSkillCount--;
                m_EventController.RaiseEvent(GameEvent.SKILL_UNDO_SHOT, this);
            }
            else if (m_UserData.Ruby >= SKILL_PRICE)
            {
                SetBotPanel(true);
                m_UserData.Ruby -= SKILL_PRICE;
                m_EventController.RaiseEvent(GameEvent.UPDATE_RUBY, this, m_UserData.Ruby);
                m_EventController.RaiseEvent(GameEvent.SKILL_UNDO_SHOT, this);
            } else {
                OpenPopupShop(PopupShopObjRaise.Playing);
            }
            ReloadData();
        }

        void UseSkillLightning()
        {
            // During the tutorial the skill fires for free, with no count or rubies spent.
            if (Systems.Tutorial.IsRunTutorial())
            {
                m_EventController.RaiseEvent(GameEvent.SKILL_LIGHTNING, this);
            }
            else if (m_UserData.LightningSkillCount > 0)
            {
                m_UserData.LightningSkillCount--;
                m_EventController.RaiseEvent(GameEvent.SKILL_LIGHTNING, this);
            }
            else if (m_UserData.Ruby >= LIGHTNING_PRICE)
            {
                m_UserData.Ruby -= LIGHTNING_PRICE;
                m_EventController.RaiseEvent(GameEvent.UPDATE_RUBY, this, m_UserData.Ruby);
                m_EventController.RaiseEvent(GameEvent.SKILL_LIGHTNING, this);
            } else {
                OpenPopupShop(PopupShopObjRaise.Playing);
            }
            ReloadData();
        }

        void UseSkillAddBall()
        {
            if (Systems.Tutorial.IsRunTutorial())
            {
                m_EventController.RaiseEvent(GameEvent.SKILL_ADD_BALLS, this);
            }
            else if (m_UserData.AddBallSkillCount > 0)
            {
                m_UserData.AddBallSkillCount--;
                m_EventController.RaiseEvent(GameEvent.SKILL_ADD_BALLS, this);
            }
            else if (m_UserData.Ruby >= SKILL_PRICE)
            {
                m_UserData.Ruby -= SKILL_PRICE;
                m_EventController.RaiseEvent(GameEvent.UPDATE_RUBY, this, m_UserData.Ruby);
                m_EventController.RaiseEvent(GameEvent.SKILL_ADD_BALLS, this);
            } else {
                OpenPopupShop(PopupShopObjRaise.Playing);
            }
            ReloadData();
        }

        /// <summary>
        /// The shop is opened only through this event; OnEventRaise records the origin from its
        /// parameter.
        /// </summary>
        void OpenPopupShop(PopupShopObjRaise objRaise)
        {
            m_EventController.RaiseEvent(GameEvent.OPEN_POPUP_SHOP, this, objRaise);
        }

        /// <summary>
        /// Both the menu and in-game ruby labels are updated together so the two screens always
        /// show the same amount.
        /// </summary>
        void UpdateRubyText(int value)
        {
            m_UserRubyIngame.text = RubyFormat.GetRubyFormat(value);
            m_UserRubyMenu.text = RubyFormat.GetRubyFormat(value);
        }

        /// <summary>
        /// Hides both remove-ads buttons, and if the ad pause popup is open it is swapped for the
        /// plain one so no ad version stays visible.
        /// </summary>
        void ActiveNoAds()
        {
            m_RemoveAdsBtn.SetActive(false);
            m_RemoveAdsBtn2.SetActive(false);
            if(m_PauseAdPopup.activeInHierarchy)
            {  
                m_PauseAdPopup.SetActive(false);
                m_PausePopup.SetActive(true);
            } 
        }
    }

    /// <summary>
    /// Shortens ruby counts for display using integer division, so values are rounded down.
    /// </summary>
    public class RubyFormat 
    {
        /// <summary>
        /// Below 10,000 the number is shown in full (9999 stays "9999"); up to 9,999,999 it is
        /// shown in thousands, and above that in millions.
        /// </summary>
        public static string GetRubyFormat(int ruby)
        {
            if (ruby < 1000) {
                return ruby.ToString();
            } 
            else if (ruby < 10000) {
                return ruby.ToString();
            }
            else if (ruby < 10000000) {
                // 12,345 gives 12345/1000 = 12, so "12K"; 9,999,999 gives "9999K", and 10,000,000
                // gives "10M".
                return (ruby / 1000).ToString() + "K";
            } else {
                return (ruby / 1000000).ToString() + "M";
            }
        }
    }
}
