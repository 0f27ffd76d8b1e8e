/*
 * Builds the whole canvas hierarchy and binds each piece into the controllers' fields through Set,
 * by field name. BuildUi creates the canvas, background and play-area rect, then the menu, in-game
 * screen, pop-ups, shops, daily rewards and tools, in that order. BuildShops needs m_ShopPage from
 * BuildMenu, and the result panels need m_Ingame from BuildIngame. Scripts that read children by
 * index get their objects through Pad, which adds fillers so the next child lands at the index
 * noted beside it. Sprites, m_LevelCellPrefab, m_IapItems, m_RewardVideoItem, m_LevelBall and
 * m_EditRowPrefab come from BuildAssets, so that step must already have run.
 */
using DORLAVIA;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The canvas: the menu with its tab bar and five pages, the in-game screen with its panels, the result panels and
    /// the pop-ups, each object named so that "click &lt;name&gt;" finds it, and each child index where a script reads it.
    /// </summary>
    internal sealed partial class SceneBuilder
    {
        /// <summary>
        /// Parent of every result panel. It is set at the start of BuildIngame, before LevelClear
        /// and the other panel builders use it.
        /// </summary>
        private GameObject m_Ingame;
        /// <summary>
        /// One shared layer for hit-point labels, handed to the three mode controllers and the game
        /// controller.
        /// </summary>
        private GameObject m_HitPoints;

        private void BuildUi()
        {
            // The canvas is laid out at 1080 x 1920 and scaled uniformly by CanvasScale.
            m_Canvas = Ui("Canvas", (Transform)null, 1080f, 1920f);
            m_Canvas.transform.localScale = new Vector3(CanvasScale, CanvasScale, CanvasScale);

            Image background = Img("Background", m_Canvas, null, 1080f, 1920f);
            GameObject rectPlayArea = Ui("PlayAreaRect", m_Canvas, 1080f, 1242f);
            // Keeps the play-area rect at the world play area's width-to-height ratio.
            Set(rectPlayArea.AddComponent<AspectRatioScaler>(), "m_AspectRatio", PlayWidth / s_PlayHeight);
            m_HitPoints = Ui("HitPoints", m_Canvas, 1080f, 1920f);
            // All three mode controllers get the same HitPoints transform as their hit-point
            // parent.
            foreach (MonoBehaviour mode in new MonoBehaviour[] { m_LevelCtl, m_ClassicCtl, m_HundredCtl })
            {
                Set(mode, "m_ParentHP", m_HitPoints.transform);
            }
            Set(m_GameCtl, "m_ParentHitPoint", m_HitPoints);
            Set(m_ScreenCtl, "m_RectPlayArea", (RectTransform)rectPlayArea.transform);
            Set(m_ScreenCtl, "m_Background", background);
            Set(m_ScreenCtl, "m_MenuBG", Spr("MenuBackground"));
            Set(m_ScreenCtl, "m_IngameBG", Spr("IngameBackground"));
            Set(m_ScreenCtl, "m_LogoTop", Ui("LogoTop", m_Canvas, 600f, 150f, 0f, 880f));
            Set(m_ScreenCtl, "m_LogoBot", Ui("LogoBot", m_Canvas, 600f, 150f, 0f, -880f));

            // BuildMenu must precede BuildShops, which fills m_ShopPage. BuildIngame creates
            // m_Ingame, which every result panel is parented to.
            BuildMenu();
            BuildIngame();
            BuildPopups();
            BuildShops();
            BuildDailyRewards();
            BuildTools();
        }

        // ---- menu ----

        private void BuildMenu()
        {
            GameObject menu = Ui("MenuScreen", m_Canvas, 1080f, 1920f);
            Set(m_ScreenCtl, "m_MenuScreen", menu);
            // A 150-high bar centred at y 880 spans 805 to 955, just inside the top edge at 960.
            GameObject top = Ui("MenuTop", menu, 1080f, 150f, 0f, 880f);
            Set(m_ScreenCtl, "m_UserRubyMenu", Txt("MenuRubyText", top, "0"));
            Btn("SettingButton", top, GameEvent.CLICK_SETTING, 450f);
            Set(m_ScreenCtl, "m_LogoMainMenu", Ui("LogoMainMenu", menu, 600f, 200f, 0f, 700f));

            // Five pages side by side that the swipe menu slides: Shop, 100 balls, Level, Classic, Leaderboard.
            GameObject pages = Ui("Pages", menu, 1080f, 1400f);
            // Created in swipe order, so Pages holds Shop at index 0 through Leaderboard at 4;
            // m_Tabs below lists them in the same order.
            GameObject shop = Ui("ShopPage", pages, 1080f, 1400f);
            GameObject hundred = Ui("Balls100Page", pages, 1080f, 1400f);
            GameObject level = Ui("LevelPage", pages, 1080f, 1400f);
            GameObject classic = Ui("ClassicPage", pages, 1080f, 1400f);
            GameObject board = Ui("LeaderboardPage", pages, 1080f, 1400f);
            Txt("LeaderboardTitle", board, "Leaderboard");
            Set(m_ShopScreenCtl, "m_Screen", shop);
            // Kept for BuildShops, which fills this page.
            m_ShopPage = shop;

            Set(m_HundredScreenCtl, "m_Screen", hundred);
            Set(m_HundredScreenCtl, "m_BestScore", Txt("Best100Text", hundred, "0 pts", 0f, 200f));
            Set(m_HundredScreenCtl, "m_ButtonPlay", Btn("Play100Button", hundred, GameEvent.CLICK_PLAY_100).transform);

            Set(m_LevelScreenCtl, "m_Screen", level);
            Btn("PlayLevelButton", level, GameEvent.CLICK_PLAY_LEVEL, 0f, -600f);
            // The scroll rect clones m_LevelCellPrefab into LevelCells.
            LoopVerticalScrollRect list = Ui("LevelList", level, 1000f, 1100f).AddComponent<LoopVerticalScrollRect>();
            list.content = (RectTransform)Ui("LevelCells", list.gameObject, 1000f, 1100f).transform;
            list.cellPrefab = m_LevelCellPrefab;
            Set(m_LevelScreenCtl, "m_LevelsScrollRect", list);

            Set(m_ClassicScreenCtl, "m_Screen", classic);
            Set(m_ClassicScreenCtl, "m_BestTurnMenu", Txt("ClassicBestText", classic, "0 turn", 0f, 200f));
            Set(m_ClassicScreenCtl, "m_ButtonPlay", Btn("PlayClassicButton", classic, GameEvent.CLICK_PLAY_CLASSIC).transform);

            // The tab bar: child 2 the separator lines, child 3 the small tab buttons and the big tab that takes the
            // selected one's place (ScreenController).
            GameObject tab = Ui("TabBar", menu, 1080f, 180f, 0f, -870f);
            // Fills indexes 0 and 1, so Lines lands at 2 and SmallTabs, created right after, at 3.
            Pad(tab, 2);
            GameObject lines = Ui("Lines", tab, 1080f, 100f);
            // Four separator lines between the five tabs.
            RectTransform[] lineRects = new RectTransform[4];
            for (int i = 0; i < lineRects.Length; i++)
            {
                lineRects[i] = (RectTransform)Ui("Line" + i, lines, 4f, 100f).transform;
            }
            GameObject small = Ui("SmallTabs", tab, 1080f, 180f);
            // names, events, icons and titles are parallel arrays. Index 2, for example, pairs
            // TabLevel with CLICK_TAB_LEVEL, TabLevelIcon and TabLevelTitle.
            string[] names = { "TabShop", "Tab100", "TabLevel", "TabClassic", "TabLeaderboard" };
            GameEvent[] events = { GameEvent.CLICK_TAB_SHOP, GameEvent.CLICK_TAB_100_BALL, GameEvent.CLICK_TAB_LEVEL, GameEvent.CLICK_TAB_CLASSIC, GameEvent.CLICK_TAB_LB };
            Sprite[] icons = new Sprite[5];
            Sprite[] titles = new Sprite[5];
            for (int i = 0; i < names.Length; i++)
            {
                ((RectTransform)Btn(names[i], small, events[i]).transform).sizeDelta = new Vector2(180f, 180f);
                icons[i] = Spr(names[i] + "Icon");
                titles[i] = Spr(names[i] + "Title");
            }
            // Twice a small tab's 180 width. It is created after the five buttons, so it is the
            // last child of SmallTabs.
            GameObject bigTab = Ui("BigTab", small, 360f, 180f);
            Img("BigTabIcon", Ui("BigTabIconHolder", bigTab));
            Img("BigTabName", bigTab);
            Set(m_ScreenCtl, "m_Tab", tab);
            Set(m_ScreenCtl, "m_BigTab", bigTab);
            Set(m_ScreenCtl, "m_BigTabRect", (RectTransform)bigTab.transform);
            Set(m_ScreenCtl, "m_BigTabSpr", icons);
            Set(m_ScreenCtl, "m_BigTabName", titles);

            SwipeMenu swipe = menu.AddComponent<SwipeMenu>();
            Set(swipe, "m_ContentPanel", (RectTransform)pages.transform);
            // The same page order as created above, converted to RectTransforms.
            Set(swipe, "m_Tabs", System.Array.ConvertAll(new[] { shop, hundred, level, classic, board }, p => (RectTransform)p.transform));
            Set(swipe, "m_Center", (RectTransform)menu.transform);
            Set(swipe, "m_Lines", lineRects);
            Set(m_ScreenCtl, "m_SwipeTab", swipe);
            // A drag on the menu reaches the swipe menu through an EventTrigger.
            EventTrigger drag = menu.AddComponent<EventTrigger>();
            UnityEngine.Events.UnityAction<BaseEventData>[] calls = { swipe.StartDrag, swipe.OnDrag, swipe.StopDrag };
            EventTriggerType[] types = { EventTriggerType.BeginDrag, EventTriggerType.Drag, EventTriggerType.EndDrag };
            // The two arrays pair by index: BeginDrag calls StartDrag, Drag calls OnDrag, and
            // EndDrag calls StopDrag.
            for (int i = 0; i < calls.Length; i++)
            {
                EventTrigger.Entry entry = new EventTrigger.Entry { eventID = types[i] };
                entry.callback.AddListener(calls[i]);
                drag.triggers.Add(entry);
            }
        }

        // ---- in game ----

        private void BuildIngame()
        {
            GameObject ingame = m_Ingame = Ui("IngameScreen", m_Canvas, 1080f, 1920f);
            Set(m_ScreenCtl, "m_IngameScreen", ingame);
            GameObject top = Ui("IngameTop", ingame, 1080f, 150f, 0f, 880f);
            Set(m_ScreenCtl, "m_UserRubyIngame", Txt("IngameRubyText", top, "0"));
            Btn("PauseButton", top, GameEvent.CLICK_PAUSE, -450f);
            // A plain button that raises OPEN_POPUP_SHOP through the event control, tagged as
            // raised while playing.
            EventButtonPopupShop popupButton = PlainBtn("IngameShopButton", top, 300f).AddComponent<EventButtonPopupShop>();
            Set(popupButton, "m_EventControl", m_Events);
            Set(popupButton, "m_EventUI", GameEvent.OPEN_POPUP_SHOP);
            popupButton.ObjRaise = PopupShopObjRaise.Playing;

            // Level HUD: child 6 holds the three progress stars, each with its particles as child 0.
            GameObject levelTop = Ui("LevelTopPanel", ingame, 1080f, 250f, 0f, 700f);
            Set(m_LevelScreenCtl, "m_TopPanel", levelTop);
            Set(m_LevelScreenCtl, "m_IngameIndex", Txt("LevelIndexText", levelTop, "1"));
            Set(m_LevelScreenCtl, "m_ScoreTxt", Txt("LevelScoreText", levelTop, "0"));
            Set(m_LevelScreenCtl, "m_LineDownTxt", Txt("LineDownText", levelTop, "0"));
            Set(m_LevelScreenCtl, "m_LineTxt", Txt("LineText", levelTop));
            Set(m_LevelScreenCtl, "m_ProgressBar", Img("ProgressBar", levelTop, "ProgressBar", 600f, 30f));
            // The five texts and the bar above are created first, so Pad fills up to index 6 for
            // Stars.
            Pad(levelTop, 6);
            GameObject stars = Ui("Stars", levelTop, 600f, 60f);
            for (int i = 0; i < 3; i++)
            {
                // Each star starts with the StarLock sprite and holds a StarFx particle object as
                // its only child.
                Ui("StarFx", Img("Star" + i, stars, "StarLock").gameObject).AddComponent<ParticleSystem>();
            }

            // The classic and 100-ball top panels occupy the same 1080 x 250 rect at y 700 as the
            // level panel.
            GameObject classicTop = Ui("ClassicTopPanel", ingame, 1080f, 250f, 0f, 700f);
            Set(m_ClassicScreenCtl, "m_TopPanel", classicTop);
            Set(m_ClassicScreenCtl, "m_BestTurn", Txt("ClassicBestTurnText", classicTop, "0"));
            Set(m_ClassicScreenCtl, "m_CurrentTurn", Txt("ClassicTurnText", classicTop, "0"));
            GameObject hundredTop = Ui("Balls100TopPanel", ingame, 1080f, 250f, 0f, 700f);
            Set(m_HundredScreenCtl, "m_TopPanel", hundredTop);
            Set(m_HundredScreenCtl, "m_Score", Txt("Balls100ScoreText", hundredTop, "0"));

            Set(m_GameCtl, "m_UITextState", Txt("StateText", ingame));
            // One text shared by two controllers: the ball controller writes the count, and the
            // preview controller takes its rect.
            Text ballCount = Txt("BallCountText", ingame);
            Set(m_BallCtl, "m_TextBallCount", ballCount);
            Set(m_PreviewCtl, "m_BallCountRect", ballCount.rectTransform);
            Set(m_PreviewCtl, "m_AddBallFx", Txt("AddBallFxText", ingame).rectTransform);

            // The skill bar before a shot, the undo and recall bar after it.
            GameObject bottom = Ui("BottomPanel", ingame, 1080f, 200f, 0f, -840f);
            GameObject before = Ui("BeforeShot", bottom, 1080f, 200f);
            GameObject after = Ui("AfterShot", bottom, 1080f, 200f);
            Set(m_ScreenCtl, "m_BeforeShot", before);
            Set(m_ScreenCtl, "m_AfterShot", after);
            // Lightning shows a price of 200; add-ball and undo show 100.
            GameObject lightning = Skill("SkillLightningButton", before, GameEvent.CLICK_SKILL_LIGHTNING, "Lightning", "200");
            GameObject addBall = Skill("SkillAddBallButton", before, GameEvent.CLICK_SKILL_ADDBALL, "AddBall", "100");
            Skill("SkillUndoButton", after, GameEvent.CLICK_SKILL_UNDO, "Undo", "100");
            // At x 300 on the after-shot bar, opposite undo at -300.
            GameObject ballsBack = Btn("BallsBackButton", after, GameEvent.TEST_BALLS_BACK, 300f);
            Set(m_TutorialCtl, "m_SkillLightning", lightning);
            Set(m_TutorialCtl, "m_SkillAddBall", addBall);
            Set(m_TutorialCtl, "m_BallsBack", ballsBack);

            // The aim slider: its value is the cosine of the aim angle.
            GameObject navBar = Ui("NavBar", ingame, 900f, 60f, 0f, -740f);
            Slider slider = navBar.AddComponent<Slider>();
            // The range -1 to 1 is that of a cosine: 1 aims at 0 degrees, 0 straight up, -1 at 180
            // degrees.
            slider.minValue = -1f;
            slider.maxValue = 1f;
            navBar.AddComponent<EventTrigger>();
            Set(m_PreviewCtl, "m_NavBarController", navBar.AddComponent<NavigatorController>());
            Set(m_PreviewCtl, "m_TutorialHand", (RectTransform)Ui("AimHand", ingame, 100f, 100f, 0f, -400f).transform);

            // The warning: child 0 the triangles, child 1 the background.
            GameObject warning = Ui("Warning", ingame, 1080f, 1920f);
            GameObject triangles = Ui("WarningTriangles", warning);
            for (int i = 0; i < 4; i++)
            {
                Ui("Triangle" + i, triangles).AddComponent<RawImage>();
            }
            Ui("WarningBackground", warning).AddComponent<RawImage>();
            Set(m_ScreenCtl, "m_WarningEffect", warning.AddComponent<WarningEffect>());
            // Starts hidden.
            warning.SetActive(false);

            // Each result has a plain and an ad variant, with a different reward-meter field for
            // each.
            Set(m_LevelScreenCtl, "m_StageClear", LevelClear("LevelClear", "Clear", "LevelClearReward"));
            Set(m_LevelScreenCtl, "m_StageClearAds", LevelClear("LevelClearAds", "ClearAds", "LevelClearAdReward"));
            Set(m_LevelScreenCtl, "m_StageFail", LevelFail("LevelFail", "Fail", "LevelFailReward"));
            Set(m_LevelScreenCtl, "m_StageFailAds", LevelFail("LevelFailAds", "FailAds", "LevelFailAdReward"));
            Set(m_ClassicScreenCtl, "m_Result", ClassicResult("ClassicResult", "ClassicResult", "ClassicReward"));
            Set(m_ClassicScreenCtl, "m_ResultAd", ClassicResult("ClassicResultAds", "ClassicResultAds", "ClassicAdReward"));
            Set(m_HundredScreenCtl, "m_Result", HundredResult("Balls100Result", "Balls100Result", "OneHundredReward"));
            Set(m_HundredScreenCtl, "m_ResultAds", HundredResult("Balls100ResultAds", "Balls100ResultAds", "OneHundredAdReward"));
        }

        /// <summary>A skill button with its count and, shown when the count is out, its price.</summary>
        private GameObject Skill(string name, GameObject parent, GameEvent ev, string skill, string price)
        {
            // Add-ball sits at x 0 and every other skill at -300, so on the before-shot bar
            // lightning is left of add-ball.
            GameObject button = Btn(name, parent, ev, skill == "AddBall" ? 0f : -300f);
            // Field names are composed from the skill string, e.g. "m_LightningCount" and
            // "m_LightningPrice", so skill must match ScreenController's field names exactly.
            Set(m_ScreenCtl, "m_" + skill + "Count", Txt(skill + "Count", button, "0"));
            GameObject priceTag = Ui(skill + "Price", button);
            Txt(skill + "PriceText", priceTag, price);
            Set(m_ScreenCtl, "m_" + skill + "Price", priceTag);
            return button;
        }

        // ---- result panels (their scripts read children by index under child 0) ----

        private LevelClearUI LevelClear(string name, string p, string reward)
        {
            // Starts hidden, like every result panel. The trailing comments give child indexes of
            // c; a/b means child b of the box at index a.
            GameObject panel = Ui(name, m_Ingame, 1080f, 1920f, 0f, 0f, false);
            GameObject c = Ui(p + "Content", panel, 900f, 1400f);
            Pad(c, 2);
            Txt(p + "LevelText", c);                                         // 2
            TextChild(c, p + "RubyText", 1);                                 // 3/1
            Ui(p + "Image", c);                                              // 4
            GameObject stars = Ui(p + "Stars", c);                           // 5
            for (int i = 0; i < 3; i++)
            {
                Ui("StarFx", Img(p + "Star" + i, stars, "StarBigLock").gameObject).AddComponent<ParticleSystem>();
            }
            TextChild(c, p + "ScoreText", 1);                                // 6/1
            // The reward string picks the RewardController field, e.g. "LevelClearReward" binds
            // "m_LevelClearReward".
            Meter(reward, Child(c, p + "RewardMeter", 1));                   // 7/1
            Btn(p + "RetryButton", c, GameEvent.CLICK_RETRY);                // 8
            Btn(p + "NextButton", c, GameEvent.CLICK_NEXT_LEVEL_SHOW_AD);    // 9
            Btn(p + "MenuButton", c, GameEvent.CLICK_MENU);                  // 10
            NoAds(p + "RemoveAdsButton", c);                                 // 11
            GameObject loaded = Ui(p + "RewardLoaded", c);                   // 12
            Pad(loaded, 1);
            GameObject rewardGo = Btn(p + "RewardGoButton", loaded, GameEvent.REWARD_GO_CLICK);
            // Pad puts the amount text at index 1 of the reward button, the icon at 2 and the
            // shine at 3.
            Pad(rewardGo, 1);
            Txt(p + "RewardGoAmount", rewardGo);
            Img(p + "RewardGoIcon", rewardGo);
            Shine(rewardGo);
            RewardGOUI rewardUi = rewardGo.AddComponent<RewardGOUI>();
            RewardIcons(rewardUi);
            GameObject notLoaded = Ui(p + "RewardNotLoaded", c);             // 13
            Pad(notLoaded, 1);
            Ui("Spinner", Ui(p + "RewardLoading", notLoaded));
            return panel.AddComponent<LevelClearUI>();
        }

        private LevelFailUI LevelFail(string name, string p, string reward)
        {
            GameObject panel = Ui(name, m_Ingame, 1080f, 1920f, 0f, 0f, false);
            GameObject c = Ui(p + "Content", panel, 900f, 1400f);
            Pad(c, 2);
            Txt(p + "LevelText", c);                                         // 2
            TextChild(c, p + "RubyText", 1);                                 // 3/1
            Ui(p + "Image", c);                                              // 4
            // Pad fills index 5, which holds the stars on the clear panel. Pad(c, 9) below fills
            // 8, so retry, menu and remove-ads keep the same indexes 9 to 11 as on the clear
            // panel.
            Pad(c, 6);
            TextChild(c, p + "ScoreText", 1);                                // 6/1
            Meter(reward, Child(c, p + "RewardMeter", 1));                   // 7/1
            Pad(c, 9);
            Btn(p + "RetryButton", c, GameEvent.CLICK_RETRY_GAME_OVER);      // 9
            Btn(p + "MenuButton", c, GameEvent.CLICK_MENU);                  // 10
            NoAds(p + "RemoveAdsButton", c);                                 // 11
            return panel.AddComponent<LevelFailUI>();
        }

        /// <summary>
        /// Only Pad(c, 1) and Pad(c, 6) add fillers, leaving index 0 and index 5 empty.
        /// </summary>
        private ClassicResultUI ClassicResult(string name, string p, string reward)
        {
            GameObject panel = Ui(name, m_Ingame, 1080f, 1920f, 0f, 0f, false);
            GameObject c = Ui(p + "Content", panel, 900f, 1400f);
            Pad(c, 1);
            TextChild(c, p + "RubyText", 1);                                 // 1/1
            TextChild(c, p + "BestText", 1);                                 // 2/1
            TextChild(c, p + "TurnText", 1);                                 // 3/1
            Meter(reward, Child(c, p + "RewardMeter", 1));                   // 4/1
            Pad(c, 6);
            Btn(p + "RetryButton", c, GameEvent.CLICK_RETRY_GAME_OVER);      // 6
            Btn(p + "MenuButton", c, GameEvent.CLICK_MENU);                  // 7
            NoAds(p + "RemoveAdsButton", c);                                 // 8
            return panel.AddComponent<ClassicResultUI>();
        }

        private OneHundredResultUI HundredResult(string name, string p, string reward)
        {
            GameObject panel = Ui(name, m_Ingame, 1080f, 1920f, 0f, 0f, false);
            GameObject c = Ui(p + "Content", panel, 900f, 1400f);
            Pad(c, 1);
            TextChild(c, p + "RubyText", 1);                                 // 1/1
            // Index 2 is a filler here, where the classic panel has its best-turn text.
            Pad(c, 3);
            TextChild(c, p + "ScoreText", 1);                                // 3/1
            Meter(reward, Child(c, p + "RewardMeter", 1));                   // 4/1
            Pad(c, 6);
            Btn(p + "RetryButton", c, GameEvent.CLICK_RETRY_GAME_OVER);      // 6
            Btn(p + "MenuButton", c, GameEvent.CLICK_MENU);                  // 7
            NoAds(p + "RemoveAdsButton", c);                                 // 8
            return panel.AddComponent<OneHundredResultUI>();
        }

        /// <summary>A new child of parent whose own child index is the object returned, named name.</summary>
        private static GameObject Child(GameObject parent, string name, int index)
        {
            // The holder is added as the next child of parent. Pad sets the index inside it:
            // Child(c, "ClearRewardMeter", 1) puts ClearRewardMeterBox at index 7 of c and the
            // meter at child 1 of that box.
            GameObject holder = Ui(name + "Box", parent);
            Pad(holder, index);
            return Ui(name, holder);
        }

        /// <summary>A new child of parent whose own child index is a Text, named name.</summary>
        private static Text TextChild(GameObject parent, string name, int index)
        {
            // Works like Child, but the object at that index is a Text.
            GameObject holder = Ui(name + "Box", parent);
            Pad(holder, index);
            return Txt(name, holder);
        }

        /// <summary>The reward meter a result panel shows (RewardController.RewardUI), inside its reward object.</summary>
        private void Meter(string field, GameObject rewardObject)
        {
            // Chest, progress, reward type and amount are created as children of the reward
            // object, in that order.
            RewardController.RewardUI ui = new RewardController.RewardUI
            {
                RewardImg = Img("Chest", rewardObject),
                RewardProgress = Img("ChestProgress", rewardObject),
                RewardType = Img("ChestReward", rewardObject),
                RewardAmount = Txt("ChestAmount", rewardObject),
            };
            Set(m_RewardCtl, "m_" + field, ui);
        }

        /// <summary>The remove-ads button (IapNoAdsUI) with its price.</summary>
        private GameObject NoAds(string name, GameObject parent)
        {
            GameObject button = PlainBtn(name, parent);
            IapNoAdsUI noAds = button.AddComponent<IapNoAdsUI>();
            // Array.Find returns the first item with RemoveAds, or null if none matches. It throws
            // if m_IapItems has not been loaded yet.
            Set(noAds, "m_Item", Item(i => i.RemoveAds));
            Set(noAds, "m_Price", Txt(name + "Price", button));
            return button;
        }

        /// <summary>A moving shine (LightBtnEffect) with its light as child 0.</summary>
        private static void Shine(GameObject parent)
        {
            GameObject shine = Ui("Shine", parent, 200f, 100f);
            Ui("Light", shine, 40f, 100f);
            shine.AddComponent<LightBtnEffect>();
        }

        private void RewardIcons(MonoBehaviour ui)
        {
            // Each icon field gets the sprite "Icon" plus its name, e.g. m_Ruby gets IconRuby.
            foreach (string icon in new[] { "Ruby", "Lightning", "AddBall", "Undo" })
            {
                Set(ui, "m_" + icon, Spr("Icon" + icon));
            }
        }

        /// <summary>
        /// Returns the first matching item, or null when none matches.
        /// </summary>
        private IapItem Item(System.Predicate<IapItem> match) => System.Array.Find(m_IapItems, match);

        // ---- pop-ups ----

        private void BuildPopups()
        {
            GameObject pause = Pause("PausePopup", "Pause", "m_SoundPause");
            GameObject pauseAd = Pause("PauseAdPopup", "PauseAd", "m_SoundPauseAd");
            Set(m_ScreenCtl, "m_PausePopup", pause);
            Set(m_ScreenCtl, "m_PauseAdPopup", pauseAd);
            // The ad pause pop-up is bound twice, to the screen controller and to the ads
            // controller.
            Set(m_AdsCtl, "m_PauseAdPopup", pauseAd);

            GameObject setting = Ui("SettingPopup", m_Canvas, 900f, 1200f);
            GameObject s = Ui("SettingContent", setting, 900f, 1200f);
            Txt("SettingTitle", s, "Settings");
            Set(m_SoundCtl, "m_SoundSetting", SoundButton("SettingSoundButton", s));
            Btn("CloseSettingButton", s, GameEvent.CLICK_CLOSE_SETTING);
            Btn("FacebookButton", s, GameEvent.CLICK_FACEBOOK);
            Btn("RestoreButton", s, GameEvent.RESTORE_PURCHASE);
            Btn("HowToPlayButton", s, GameEvent.CLICK_HTP);
            Btn("PanelEditButton", s, GameEvent.TOGGLE_PANEL_EDIT);
            Set(m_ScreenCtl, "m_SettingPopup", setting);

            // The suffix separates the two pop-ups' names: "ContinueTitle" and "ContinueTitleOld".
            // Only the one without a suffix binds its button into the game controller.
            Set(m_ScreenCtl, "m_ContinuePopup", Continue("ContinuePopup", ""));
            Set(m_ScreenCtl, "m_ContinuePopupOld", Continue("ContinuePopupOld", "Old"));
            Set(m_ScreenCtl, "m_ConfirmPopup", Ui("ConfirmPopup", m_Canvas, 900f, 600f, 0f, 0f, false));

            // Starts hidden; its OK button raises HIDE_REWARD_EFFECT.
            GameObject effectReward = Ui("RewardEffect", m_Canvas, 600f, 600f, 0f, 0f, false);
            EffectReward reward = effectReward.AddComponent<EffectReward>();
            Set(reward, "m_Icon", Img("RewardEffectIcon", effectReward));
            Set(reward, "m_Amount", Txt("RewardEffectAmount", effectReward));
            RewardIcons(reward);
            Btn("RewardEffectOkButton", effectReward, GameEvent.HIDE_REWARD_EFFECT);
            Set(m_ScreenCtl, "m_EffectReward", reward);

            GameObject effectPack = Ui("PackEffect", m_Canvas, 800f, 800f);
            EffectPack pack = effectPack.AddComponent<EffectPack>();
            // One text per pack part, bound to the fields m_Ruby, m_Lightning, m_AddBall and
            // m_Undo.
            foreach (string part in new[] { "Ruby", "Lightning", "AddBall", "Undo" })
            {
                Set(pack, "m_" + part, Txt("PackEffect" + part, effectPack));
            }
            Btn("PackEffectOkButton", effectPack, GameEvent.HIDE_EFFECT_PACK);
            Set(m_IapCtl, "m_EffectPack", pack);
        }

        /// <summary>A pause pop-up: child 0 holds its buttons, with the remove-ads button as child 7 (ScreenController).</summary>
        private GameObject Pause(string name, string p, string soundField)
        {
            GameObject popup = Ui(name, m_Canvas, 900f, 1200f);
            GameObject c = Ui(p + "Content", popup, 900f, 1200f);
            Txt(p + "Title", c, "Paused");                                   // 0
            Btn(p + "ResumeButton", c, GameEvent.CLICK_CLOSE_PAUSE);         // 1
            Btn(p + "RetryButton", c, GameEvent.CLICK_RETRY_PAUSE);          // 2
            Btn(p + "MenuButton", c, GameEvent.CLICK_MENU);                  // 3
            Set(m_SoundCtl, soundField, SoundButton(p + "SoundButton", c));  // 4
            // Fills indexes 5 and 6, so the remove-ads button lands at 7.
            Pad(c, 7);
            NoAds(p + "RemoveAdsButton", c);                                 // 7
            return popup;
        }

        /// <summary>The sound on/off button with its two states (ButtonSound).</summary>
        private ButtonSound SoundButton(string name, GameObject parent)
        {
            // The button raises CLICK_SOUND; ButtonSound gets the "Sound on" and "Sound off"
            // objects.
            GameObject button = Btn(name, parent, GameEvent.CLICK_SOUND);
            ButtonSound sound = button.AddComponent<ButtonSound>();
            Set(sound, "m_On", Txt(name + "On", button, "Sound on").gameObject);
            Set(sound, "m_Off", Txt(name + "Off", button, "Sound off").gameObject);
            return sound;
        }

        /// <summary>A continue pop-up (ContinueCount); child 0 / child 3 is the continue button it tweens.</summary>
        private GameObject Continue(string name, string s)
        {
            GameObject popup = Ui(name, m_Canvas, 900f, 1000f, 0f, 0f, false);
            ContinueCount count = popup.AddComponent<ContinueCount>();
            GameObject c = Ui(name + "Content", popup, 900f, 1000f);
            Set(count, "m_Title", Txt("ContinueTitle" + s, c));              // 0
            Set(count, "m_Content", Txt("ContinueText" + s, c));             // 1
            Set(count, "m_Time", Txt("ContinueTime" + s, c));                // 2
            GameObject button = Btn("ContinueButton" + s, c, GameEvent.CLICK_CONTINUE); // 3
            Set(count, "m_Price", Txt("ContinuePrice" + s, button));
            Btn("CloseContinueButton" + s, c, GameEvent.CLOSE_CONTINUE);     // 4
            // Only the main pop-up's button is handed to the game controller as m_ContinueBtn.
            if (s.Length == 0)
            {
                Set(m_GameCtl, "m_ContinueBtn", button.GetComponent<Button>());
            }
            return popup;
        }

        // ---- shops ----

        private GameObject m_ShopPage;

        private void BuildShops()
        {
            // The shop page: child 0 its sub-tabs, child 1 the IAP list whose child 0 is the ShopManager, child 2 the
            // ball skins (ShopScreenController).
            GameObject tabs = Ui("ShopTabs", m_ShopPage, 1080f, 120f, 0f, 600f);
            // The two sub-tabs sit at x -200 and 200. Each holds an "On" child bound as its
            // selected state.
            GameObject iapTab = Btn("TabIapShop", tabs, GameEvent.CLICK_TAB_IAP_SHOP, -200f);
            GameObject ballTab = Btn("TabBallShop", tabs, GameEvent.CLICK_TAB_BALL_SHOP, 200f);
            Set(m_ShopScreenCtl, "m_TabShopOn", Ui("TabIapShopOn", iapTab));
            Set(m_ShopScreenCtl, "m_TabBallOn", Ui("TabBallShopOn", ballTab));
            GameObject iapView = Ui("IapScrollView", m_ShopPage, 1080f, 1200f);
            GameObject layout = ShopLayout("ShopLayout", iapView, "Shop");
            // The ShopManager is added to the layout object itself and given that same object as
            // its m_ShopLayout.
            layout.AddComponent<ShopManager>();
            Set(layout.GetComponent<ShopManager>(), "m_ShopLayout", layout);
            GameObject ballView = Ui("BallScrollView", m_ShopPage, 1080f, 1200f);
            // One BallUI per skin, the same count as the BallInfo entries built in BuildBalls.
            BallUI[] balls = new BallUI[BallSkins];
            for (int i = 0; i < balls.Length; i++)
            {
                balls[i] = BallSkin("BallSkin" + i, ballView);
            }
            Set(m_ShopScreenCtl, "m_IapScrollView", iapView);
            Set(m_ShopScreenCtl, "m_BallScrollView", ballView);
            Set(m_ShopScreenCtl, "m_RubyTxt", Txt("ShopRubyText", m_ShopPage, "0", 0f, 680f));
            Set(m_BallScreenCtl, "m_Balls", balls);

            // The pop-up shop: its own ShopManager and list, hidden until OPEN_POPUP_SHOP.
            GameObject popup = Ui("PopupShop", m_Canvas, 1000f, 1600f);
            Set(m_PopupShopCtl, "m_RubyTxt", Txt("PopupRubyText", popup, "0"));
            Btn("ClosePopupShopButton", popup, GameEvent.CLOSE_POPUP_SHOP);
            // Here the ShopManager sits on the pop-up, while its layout is a child of it.
            Set(popup.AddComponent<ShopManager>(), "m_ShopLayout", ShopLayout("PopupShopLayout", popup, "Popup"));
            Set(m_ShopScreenCtl, "m_PopupShop", popup);
            Set(m_PopupShopCtl, "m_PopupShop", popup);
        }

        /// <summary>
        /// The shop list (ShopManager's layout): child 0 the packs, child 1 the ruby items, the remove-ads item and
        /// the watch-a-video item, each block a vertical layout with its row height.
        /// </summary>
        private GameObject ShopLayout(string name, GameObject parent, string p)
        {
            // Both shop lists are built by this method; p only prefixes the object names.
            GameObject layout = Ui(name, parent, 1000f, 1200f);
            layout.AddComponent<VerticalLayoutGroup>().spacing = 20f;
            GameObject packs = Block(p + "Packs", layout, 300f);
            GameObject rubies = Block(p + "Rubies", layout, 160f);
            // The counter is shared by packs and rubies, so items ordered ruby, pack, ruby become
            // ShopRuby1, ShopPack2 and ShopRuby3.
            int n = 0;
            foreach (IapItem item in m_IapItems)
            {
                // Remove-ads items are skipped here; NoAds adds that row after the loop.
                if (item.RemoveAds)
                {
                    continue;
                }
                // An item with any Lightning, AddBall or Undo becomes a pack row; all others are
                // ruby rows.
                bool isPack = item.Lightning > 0 || item.AddBall > 0 || item.Undo > 0;
                GameObject button = PlainBtn(p + (isPack ? "Pack" : "Ruby") + (++n), isPack ? packs : rubies);
                if (isPack)
                {
                    IapPackUI pack = button.AddComponent<IapPackUI>();
                    Set(pack, "m_Item", item);
                    foreach (string part in new[] { "Name", "Ruby", "Lightning", "AddBall", "Undo", "Price" })
                    {
                        Set(pack, "m_" + part, Txt(button.name + part, button));
                    }
                    // Only starter packs get the shine effect.
                    if (item.IsStarterPack)
                    {
                        Shine(button);
                    }
                }
                else
                {
                    IapRubyUI ruby = button.AddComponent<IapRubyUI>();
                    Set(ruby, "m_Item", item);
                    Set(ruby, "m_Ruby", Txt(button.name + "Amount", button));
                    Set(ruby, "m_Price", Txt(button.name + "Price", button));
                }
            }
            // The remove-ads row goes into the ruby block after all ruby items.
            NoAds(p + "NoAds", rubies);
            // The free rubies item: child 1/0 its amount, child 2 the watch button with loaded, loading and count/0.
            GameObject free = Ui(p + "FreeRubies", rubies, 1000f, 160f);
            Ui(p + "FreeRubiesIcon", free);
            Txt(p + "FreeRubiesAmount", Ui(p + "FreeRubiesAmountBox", free));
            GameObject watch = PlainBtn(p + "WatchVideoButton", free);
            Ui(p + "VideoLoaded", watch);
            Ui(p + "VideoLoading", watch);
            Txt(p + "VideoCount", Ui(p + "VideoCountBox", watch));
            // Both shop lists bind the same m_RewardVideoItem.
            Set(free.AddComponent<RewardRubyUI>(), "m_Reward", m_RewardVideoItem);
            return layout;
        }

        /// <summary>
        /// A 1000 x 600 vertical group with 10 spacing and 10 top padding. Its minimum height is
        /// the given row height: 300 for packs and 160 for rubies.
        /// </summary>
        private static GameObject Block(string name, GameObject parent, float rowHeight)
        {
            GameObject block = Ui(name, parent, 1000f, 600f);
            VerticalLayoutGroup group = block.AddComponent<VerticalLayoutGroup>();
            group.spacing = 10f;
            group.padding = new RectOffset(0, 0, 10, 0);
            block.AddComponent<LayoutElement>().minHeight = rowHeight;
            return block;
        }

        /// <summary>
        /// A skin button: its image, five stat texts and three state objects, each bound to BallUI
        /// by field name.
        /// </summary>
        private BallUI BallSkin(string name, GameObject parent)
        {
            GameObject button = PlainBtn(name, parent);
            BallUI ball = button.AddComponent<BallUI>();
            Set(ball, "m_Ball", Img(name + "Image", button));
            foreach (string part in new[] { "Speed", "Size", "BallCount", "Skill", "Price" })
            {
                Set(ball, "m_" + part, Txt(name + part, button));
            }
            foreach (string state in new[] { "Locked", "Unlocked", "Selected" })
            {
                Set(ball, "m_" + state, Ui(name + state, button));
            }
            return ball;
        }

        // ---- daily reward ----

        /// <summary>
        /// The plain daily panel (seven DailyRewardUI) and the ad panel: child 0 with 0 its days, 2 the claim and video
        /// buttons, 3 the claim button and spinner shown while no video is loaded, 4 the close button. Both hidden
        /// until DailyRewardController shows one.
        /// </summary>
        private void BuildDailyRewards()
        {
            GameObject plain = Ui("DailyRewardPanel", m_Canvas, 1000f, 1400f, 0f, 0f, false);
            // The seven days take indexes 0 to 6 directly under the panel, and the close button
            // lands at 7.
            Days("Daily", plain);
            Btn("CloseDailyButton", plain, GameEvent.HIDE_DAILY_REWARD);

            GameObject ads = Ui("DailyRewardAdsPanel", m_Canvas, 1000f, 1400f, 0f, 0f, false);
            GameObject c = Ui("DailyAdsContent", ads, 1000f, 1400f);
            // Pad(c, 2) below fills index 1 between the days and the loaded group.
            Days("DailyAds", Ui("DailyAdsDays", c, 1000f, 800f));            // 0
            Pad(c, 2);
            GameObject loaded = Ui("DailyAdsLoaded", c);                     // 2
            PlainBtn("DailyClaimButton", loaded);
            GameObject video = PlainBtn("DailyVideoButton", loaded);
            Txt("DailyVideoRuby", video);
            // Fills up to index 3 of the video button, where the shine lands.
            Pad(video, 3);
            Shine(video);
            GameObject notLoaded = Ui("DailyAdsNotLoaded", c);               // 3
            PlainBtn("DailyClaimButton2", notLoaded);
            Ui("DailySpinner", Ui("DailyLoading", notLoaded));
            PlainBtn("DailyAdsCloseButton", c);                              // 4
            Set(m_DailyCtl, "m_DailyRewardPanel", plain);
            Set(m_DailyCtl, "m_DailyRewardPanelAds", ads);
        }

        /// <summary>
        /// Seven days, matching the seven rewards per daily set, named with d + 1: "DailyDay1" to
        /// "DailyDay7" and "DailyAdsDay1" to "DailyAdsDay7".
        /// </summary>
        private void Days(string p, GameObject parent)
        {
            for (int d = 0; d < 7; d++)
            {
                GameObject day = Ui(p + "Day" + (d + 1), parent);
                DailyRewardUI ui = day.AddComponent<DailyRewardUI>();
                Set(ui, "m_Icon", Img(day.name + "Icon", day));
                Set(ui, "m_Amount", Txt(day.name + "Amount", day));
                Set(ui, "m_Claimed", Ui(day.name + "Claimed", day));
                Set(ui, "m_BigRuby", Spr("IconBigRuby"));
                RewardIcons(ui);
            }
        }

        // ---- how to play, cheat code, ball edit panel, tutorial overlay, debug reporter ----

        private void BuildTools()
        {
            GameObject htp = Ui("HowToPlayPanel", m_Canvas, 1000f, 1400f);
            GameObject[] pages = new GameObject[3];
            for (int i = 0; i < pages.Length; i++)
            {
                pages[i] = Ui("HowToPlayPage" + (i + 1), htp);
                // Page i takes its text from the inline array at index i.
                Txt("HowToPlayPage" + (i + 1) + "Text", pages[i], new[] { "Drag to aim, release to shoot.", "Break every brick before it reaches the bottom.", "Use skills when you are stuck." }[i]);
            }
            // Back and next sit at x -300 and 300, 600 below centre. Each carries ButtonTut.
            GameObject back = Btn("HowToPlayBackButton", htp, GameEvent.CLICK_BACK_HTP, -300f, -600f);
            back.AddComponent<ButtonTut>();
            GameObject next = Btn("HowToPlayNextButton", htp, GameEvent.CLICK_NEXT_HTP, 300f, -600f);
            next.AddComponent<ButtonTut>();
            Btn("HowToPlayCloseButton", htp, GameEvent.CLICK_CLOSE_HTP, 400f, 650f);
            Set(m_HowToPlayCtl, "m_PanelHowToPlay", htp);
            Set(m_HowToPlayCtl, "m_TutGuides", pages);
            Set(m_HowToPlayCtl, "m_BackBtn", back);
            Set(m_HowToPlayCtl, "m_NextBtn", next);
            // Starts empty.
            Set(m_HowToPlayCtl, "m_PageTxt", Txt("HowToPlayPageText", htp, "", 0f, -600f));

            GameObject cheat = Ui("CheatCodePanel", m_Canvas, 800f, 400f);
            Set(m_CheatCtl, "m_PanelCheatCode", cheat);
            Txt("CheatCodeTitle", cheat, "Enter code", 0f, 120f);
            Set(m_CheatCtl, "m_InputField", Ui("CheatCodeInput", cheat, 600f, 80f).AddComponent<InputField>());
            Btn("CheatCodeOkButton", cheat, GameEvent.CLOSE_CHEAT_CODE, 0f, -120f);

            GameObject edit = Ui("PanelEdit", m_Canvas, 800f, 400f, 0f, 0f, false);
            PanelEditData editData = edit.AddComponent<PanelEditData>();
            // The edit panel works on the level-mode BallData from BuildBalls and clones the
            // edit-row prefab from BuildListPrefabs.
            Set(editData, "m_BallData", m_LevelBall);
            Set(editData, "m_Prefab", m_EditRowPrefab);
            Set(m_PanelEditCtl, "m_PanelEdit", edit);

            // The scripted tutorial's overlay (the tutorial itself is switched off by TutorialSystem).
            GameObject tut = Ui("TutorialPanel", m_Canvas, 1080f, 1920f);
            Set(m_TutorialCtl, "m_TutPanel", (RectTransform)tut.transform);
            Set(m_TutorialCtl, "m_AlphaGroup", tut.AddComponent<CanvasGroup>());
            Set(m_TutorialCtl, "m_DarkShoot", (RectTransform)Ui("DarkShoot", tut, 1080f, 1300f, 0f, 0f, false).transform);
            Set(m_TutorialCtl, "m_DarkAll", (RectTransform)Ui("DarkAll", tut, 1080f, 1920f, 0f, 0f, false).transform);
            Set(m_TutorialCtl, "m_TutorialHand", (RectTransform)Ui("TutorialHand", tut, 100f, 100f, 0f, 0f, false).transform);
            Text touchText = Txt("TouchShootText", tut);
            // Hidden until the tutorial shows it.
            touchText.gameObject.SetActive(false);
            Set(m_TutorialCtl, "m_RectTextTouchShoot", touchText.rectTransform);
            Set(m_TutorialCtl, "m_TutSkillLightning", (RectTransform)Ui("TutSkillLightning", tut, 300f, 100f, 0f, 0f, false).transform);
            Set(m_TutorialCtl, "m_TutSkillAddBall", (RectTransform)Ui("TutSkillAddBall", tut, 300f, 100f, 0f, 0f, false).transform);

            Set(m_DebugCtl, "m_Reporter", Ui("DebugReporter", m_Canvas, 10f, 10f));
            // The test buttons whose events TestEvent logs: none, one and a list of parameters.
            Btn("TestPlayButton", m_Canvas, GameEvent.PLAY, 0f, -940f);
            // Each tuple adds a component of the given type to a plain button at y -940, then
            // binds the event control and event by field name.
            foreach ((string name, GameEvent ev, System.Type type) in new[] { ("TestLeaderboardButton", GameEvent.LEADER_BOARD, typeof(EventButtonSimpleParam)), ("TestShopButton", GameEvent.SHOP, typeof(EventButtonMultiParam)) })
            {
                Component button = PlainBtn(name, m_Canvas, 0f, -940f).AddComponent(type);
                Set(button, "m_EventControl", m_Events);
                Set(button, "m_EventUI", ev);
            }

            // The promo video, started by the host's "video <url>" with its address.
            GameObject video = Ui("PromoVideo", m_Canvas, 1080f, 608f, 0f, 0f, false);
            // Starts hidden. The player, raw image and VideoRawImage share one object.
            video.AddComponent<UnityEngine.Video.VideoPlayer>();
            video.AddComponent<RawImage>();
            video.AddComponent<VideoRawImage>();
        }
    }
}
