/*
 * Tests that drive a game host through its menus, popups and tools by tapping named objects, then
 * check visibility, texts, time scale, saved prefs and log lines. Most tests start from the Menu
 * helper, which seeds prefs and boots the host. Tap surrounds each click with frames, and Raise
 * sends game events straight onto the event bus. Some tests call quit and then start a new host,
 * to show that a setting or unlock comes back from the save rather than from the old objects. The
 * leaderboard test builds a LeaderBoardSystem by hand and feeds it data, with no host play.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DORLAVIA;
using Facebook.Unity;
using Host;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

namespace Game.Tests
{
    /// <summary>Pause, settings, sound, how to play, cheat code, A/B values, analytics, leaderboard, notifications and the tools.</summary>
    public class MenuAndToolsTests : GameTest
    {
        /// <summary>
        /// Boots a host for the menu tests: seeds the tutorial pref, optionally forces one A/B
        /// variant on every A/B key, then starts the host with the same argument the restart steps
        /// use.
        /// </summary>
        private GameHost Menu(string abValue = null)
        {
            // Written before StartHost so the value is already stored when the host boots.
            Pref("Normal_TutorialHandKey", "1");
            // With a null value the empty array skips the loop and leaves the A/B keys unset.
            // Menu("1") writes "1" to all five keys, so every branch sees the same variant.
            foreach (string key in abValue != null ? new[] { "ABTestArt", "ABTestMrec", "ABTestReward", "ABTestContinue", "ABTestBanner" } : new string[0])
            {
                Pref(key, abValue);
            }
            return StartHost(10);
        }

        /// <summary>A tap on the named button, with a frame before and after it as between a player's taps.</summary>
        private static void Tap(GameHost host, string name)
        {
            // The frames before and after let a popup opened by one tap settle before the next tap
            // or assertion. The name is the assertion message, so a failed click says which button
            // was missing.
            host.Frames(1);
            Assert.True(host.Click(name), name);
            host.Frames(1);
        }

        /// <summary>
        /// Raises the event with a null payload, skipping whatever button or game situation would
        /// normally cause it.
        /// </summary>
        private static void Raise(GameHost host, GameEvent ev) => host.Events.RaiseEvent(ev, null);

        /// <summary>
        /// Looked up on every call rather than cached, so each check reads the SoundController
        /// object that exists at that moment.
        /// </summary>
        private static AudioSource Audio() => GameHost.Find("SoundController").GetComponent<AudioSource>();

        /// <summary>
        /// Reads the best score that the score service holds for the named board.
        /// </summary>
        private static int Best(string board) => ServicesManager.Score().GetBestHighScore(board);


        [Fact]
        public void Settings_and_pause_freeze_the_game_and_pause_resumes_retries_or_goes_to_the_menu()
        {
            // Opening settings freezes time (scale 0). Closing it must restore scale 1, or the
            // menu behind it would stay frozen.
            var host = Menu();
            Tap(host, "SettingButton");
            Assert.Equal(0f, Time.timeScale);
            Tap(host, "CloseSettingButton");
            Assert.False(Shown("SettingPopup"));
            Assert.Equal(1f, Time.timeScale);

            Tap(host, "PlayLevelButton");
            host.Frames(5);
            Tap(host, "PauseButton");
            Assert.True(Shown("PausePopup"));
            Assert.Equal(0f, Time.timeScale);
            Tap(host, "PauseResumeButton");
            Assert.False(Shown("PausePopup"));
            Assert.Equal(1f, Time.timeScale);

            // Drag to aim and release to shoot. The five-second wait gives the balls time to hit
            // bricks, so the score is no longer "0" when retry is tested.
            host.Execute("touch 540 900");
            host.Execute("drag 600 800");
            host.Execute("release");
            host.Wait(5f);
            Assert.NotEqual("0", TextOf("LevelScoreText"));
            Tap(host, "PauseButton");
            Tap(host, "PauseRetryButton");
            host.Frames(5);
            Assert.False(Shown("PausePopup"));
            Assert.Equal("0", TextOf("LevelScoreText"));
            // One "Play Level:1" line comes from the first Play and one from Retry, which shows
            // that retry restarts the same level instead of moving on.
            Assert.Equal(2, Log.Count(line => line == "Play Level:1"));
            Assert.Equal(1f, Time.timeScale);

            Tap(host, "PauseButton");
            Tap(host, "PauseMenuButton");
            // Going to the menu from pause must tear down the in-game screen and the walls, and it
            // must reset time scale 1. A frozen menu would otherwise follow.
            Assert.True(Shown("MenuScreen"));
            Assert.False(Shown("IngameScreen"));
            Assert.False(Shown("Walls"));
            Assert.Equal(1f, Time.timeScale);
        }


        [Fact]
        public void Sound_off_mutes_the_game_and_is_kept_in_the_save()
        {
            var host = Menu();
            // The sound starts unmuted on a fresh start, so the mute seen later can only come from
            // the toggle.
            Assert.False(Audio().mute);
            Tap(host, "SettingButton");
            Assert.True(Shown("SettingSoundButtonOn"));
            Tap(host, "SettingSoundButton");
            Assert.True(Shown("SettingSoundButtonOff"));
            Assert.True(Audio().mute);
            host.Execute("quit");

            // StartHost is called directly instead of Menu, so nothing is seeded again. The mute
            // and the off-state pause button can only come from the saved setting.
            host = StartHost(10);
            Assert.True(Audio().mute);
            Tap(host, "PlayLevelButton");
            host.Frames(5);
            Tap(host, "PauseButton");
            Assert.True(Shown("PauseSoundButtonOff"));
        }

        [Fact]
        public void Each_event_plays_its_clip_and_clicks_go_through_the_android_source_unless_muted()
        {
            var host = Menu();
            var sound = GameHost.Find("SoundController").GetComponent<SoundController>();
            // The clip set and the click source are read from SoundController's private fields, so
            // the asserts compare against the exact clip objects.
            var clips = Field<SoundClipData>("SoundController", "m_SoundData");
            var bypass = Field<Torteno.Audio.AndroidAudioBypass.BypassAudioSource>("SoundController", "m_AndroidSoundClick");
            // A live list of clips played on the source. Clear() empties it, and every later play
            // is appended, which is what Single and Count rely on.
            var played = Audio().playedClips;
            var cases = new (GameEvent, AudioClip)[]
            {
                (GameEvent.TEST_WIN, clips.stageClear), (GameEvent.TEST_GAME_OVER, clips.failContinue),
                (GameEvent.SHOW_CONTINUE, clips.failContinue), (GameEvent.SKILL_LIGHTNING, clips.lightningSkill),
                (GameEvent.SKILL_ADD_BALLS, clips.tangBall), (GameEvent.SKILL_UNDO_SHOT, clips.timeRevert),
                (GameEvent.SHOW_WARNING, clips.alarmBottom), (GameEvent.SPEED_UP, clips.tuaNhanh),
            };
            // Each event is raised straight on the controller, and the most recent played clip
            // must be the mapped one. SHOW_CONTINUE and TEST_GAME_OVER share the same clip.
            foreach ((GameEvent ev, AudioClip clip) in cases)
            {
                sound.OnEventRaise(ev, null);
                Assert.Same(clip, played.Last());
            }

            // A brick hit plays again only once most of its clip has run out.
            played.Clear();
            // The second call comes at once, so the throttle drops it. After waiting the clip
            // length minus its overlap, plus a 0.02 s margin, a third call plays. For example, a
            // 0.5 s clip with a 0.1 s overlap means a 0.42 s wait.
            Systems.Sound.PlayBrickHit();
            Systems.Sound.PlayBrickHit();
            Assert.Single(played);
            host.Wait(clips.ballAttack.length - clips.overlapseBallAttack + 0.02f);
            Systems.Sound.PlayBrickHit();
            Assert.Equal(2, played.Count);

            // Clicks are counted on the bypass source, not on the AudioSource, so the count is
            // taken as a baseline first.
            int clicks = bypass.playCount;
            sound.OnEventRaise(GameEvent.CLICK_MENU, null);
            // With false as the third argument, the tab click is not played on the bypass source.
            // Across both calls the count rises by exactly one.
            sound.OnEventRaise(GameEvent.CLICK_TAB_LEVEL, null, false);
            Assert.Equal(clicks + 1, bypass.playCount);
            // The sound-button click plays the ordinary button clip through the AudioSource. After
            // that, CLICK_MENU no longer reaches the bypass source, which is the muted case in the
            // test's name.
            sound.OnEventRaise(GameEvent.CLICK_SOUND, null);
            Assert.Same(clips.button, played.Last());
            sound.OnEventRaise(GameEvent.CLICK_MENU, null);
            Assert.Equal(clicks + 1, bypass.playCount);
        }


        [Fact]
        public void How_to_play_pages_forward_and_back_and_opens_again_on_its_first_page()
        {
            var host = Menu();
            Tap(host, "SettingButton");
            Tap(host, "HowToPlayButton");
            // The first page shows "1/3" with no back button, and the last page has no next
            // button. The ends of the page range are never offered as moves.
            Assert.Equal("1/3", TextOf("HowToPlayPageText"));
            Assert.Equal("Drag to aim, release to shoot.", TextOf("HowToPlayPage1Text"));
            Assert.False(Shown("HowToPlayBackButton"));
            Tap(host, "HowToPlayNextButton");
            Assert.Equal("2/3", TextOf("HowToPlayPageText"));
            // Page 1's content is hidden on page 2, so only the current page is visible.
            Assert.False(Shown("HowToPlayPage1"));
            Tap(host, "HowToPlayNextButton");
            Assert.Equal("Use skills when you are stuck.", TextOf("HowToPlayPage3Text"));
            Assert.False(Shown("HowToPlayNextButton"));
            Tap(host, "HowToPlayBackButton");
            Assert.Equal("2/3", TextOf("HowToPlayPageText"));
            Tap(host, "HowToPlayNextButton");
            Tap(host, "HowToPlayCloseButton");
            Assert.False(Shown("HowToPlayPanel"));

            // Reopening after closing on page 3 starts again at "1/3" with the first-page button
            // set. The page index is reset on open.
            Tap(host, "HowToPlayButton");
            Assert.Equal("1/3", TextOf("HowToPlayPageText"));
            Assert.True(Shown("HowToPlayNextButton"));
            Assert.False(Shown("HowToPlayBackButton"));
        }


        /// <summary>
        /// Opens settings, clicks the sound button count times, then closes settings. The clicks
        /// use Click without frames between them, so all of them land in one settings visit.
        /// </summary>
        private static void SoundClicks(GameHost host, int count)
        {
            Tap(host, "SettingButton");
            for (int i = 0; i < count; i++)
            {
                // The result is not asserted here, unlike Tap, because only the panel's state
                // matters to the callers.
                host.Click("SettingSoundButton");
            }
            Tap(host, "CloseSettingButton");
        }

        private static void EnterCode(GameHost host, string code)
        {
            // The panel must close after OK whether the code was right or wrong. The callers check
            // the unlocks separately.
            Assert.True(GameHost.Type("CheatCodeInput", code));
            Tap(host, "CheatCodeOkButton");
            Assert.False(Shown("CheatCodePanel"));
        }

        [Fact]
        public void Eight_sound_clicks_open_the_cheat_code_and_only_the_right_code_unlocks_every_level()
        {
            var host = Menu();
            // The level list is read from the code controller's own field, the same data the
            // unlock writes to.
            var levels = Field<ListLevelsData>("CheatCodeController", "m_ListLevelData");
            SoundClicks(host, 8);
            Assert.True(Shown("CheatCodePanel"));
            EnterCode(host, "pepsi");
            // After a wrong code, exactly one level is unlocked, just as before the code was
            // entered.
            Assert.Single(levels.levelStates, s => s.IsUnlock);

            SoundClicks(host, 8);
            EnterCode(host, "cocacola");
            Assert.All(levels.levelStates, s => Assert.True(s.IsUnlock));
            // Only no-ads turns the ads off: the code puts them in their test mode.
            Assert.Equal("Ads: started with test ads", Log.Last(l => l.StartsWith("Ads: started")));
            Log.Clear();
            Tap(host, "PlayLevelButton");
            host.Frames(5);
            Assert.Contains("Ads: banner bottom shown", Log);
            host.Execute("quit");

            StartHost(10);
            // The level list is read again from the new host's controller, so the full unlock must
            // have come from the save.
            Assert.All(Field<ListLevelsData>("CheatCodeController", "m_ListLevelData").levelStates, s => Assert.True(s.IsUnlock));
        }

        [Fact]
        public void Only_exactly_eight_clicks_in_one_settings_visit_open_the_code_panel()
        {
            var host = Menu();
            // Seven and nine clicks are both rejected. Two visits of four add up to eight but do
            // not open the panel either, so the count does not carry across visits.
            foreach (int count in new[] { 7, 9, 4, 4 })
            {
                SoundClicks(host, count);
                Assert.False(Shown("CheatCodePanel"));
            }
        }


        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        public void Each_AB_key_switches_its_branch(int variant)
        {
            // Variant 0 is the control branch and variant 1 the alternative. The value is stored
            // as the string "0" or "1".
            bool control = variant == 0;
            var host = Menu(variant.ToString());
            // The logged type number is the variant plus one: "Load obstype 1" for control and
            // "Load obstype 2" otherwise.
            Assert.Contains("Load obstype " + (variant + 1), Log);
            Assert.True(Shown(control ? "DailyRewardPanel" : "DailyRewardAdsPanel"));
            Assert.False(Shown(control ? "DailyRewardAdsPanel" : "DailyRewardPanel"));
            Assert.Equal(control, Shown("LogoTop"));
            // Compared to three decimal places. The control branch puts the play area at y -0.5
            // and the other branch at 0.22.
            Assert.Equal(control ? -0.5f : 0.22f, GameHost.Find("PlayArea").transform.position.y, 3);

            // A name suffix for the non-control screens. Variant 1 gives names such as
            // "LevelFailAds" and "FailAdsRetryButton", and control gives "LevelFail" and
            // "FailRetryButton".
            string ads = control ? "" : "Ads";
            Tap(host, "PlayLevelButton");
            host.Frames(5);
            Tap(host, "PauseButton");
            Assert.True(Shown(control ? "PausePopup" : "PauseAdPopup"));
            Tap(host, control ? "PauseResumeButton" : "PauseAdResumeButton");

            Raise(host, GameEvent.SHOW_CONTINUE);
            // The continue popup names run the other way: the control branch uses the
            // "Old"-suffixed popup and close button.
            Assert.True(Shown(control ? "ContinuePopupOld" : "ContinuePopup"));
            Tap(host, control ? "CloseContinueButtonOld" : "CloseContinueButton");
            Assert.True(Shown("LevelFail" + ads));

            Tap(host, "Fail" + ads + "RetryButton");
            host.Frames(5);
            Raise(host, GameEvent.TEST_WIN);
            // The clear screen is checked only after 1.5 seconds, so it may appear some time after
            // the win event.
            host.Wait(1.5f);
            Assert.True(Shown("LevelClear" + ads));
            // Control offers a Next button on the clear screen. The other branch offers the reward
            // button instead, and never both.
            Assert.Equal(control, Shown("Clear" + ads + "NextButton"));
            Assert.Equal(!control, Shown("Clear" + ads + "RewardGoButton"));
        }


        [Fact]
        public void Game_events_reach_facebook_analytics()
        {
            var host = Menu();
            // Cleared after boot, so startup events are not counted in the first five.
            FB.LoggedEvents.Clear();
            Tap(host, "PlayLevelButton");
            host.Frames(5);
            Tap(host, "SkillLightningButton");
            Tap(host, "PauseButton");
            Tap(host, "PauseRetryButton");
            host.Frames(5);

            // Entries read as event name, count, then parameters. Retry from pause logs its own
            // event and then a fresh Play Level, which is why Play Level appears twice.
            Assert.Equal(new[] { "Play Level 1 Level=1", "Use Lightning 1 Level=1", "Pause 1", "Retry Pause 1 Level=1", "Play Level 1 Level=1" },
                FB.LoggedEvents.Take(5));
            // Each analytics event is also written to the game log with an "FB event:" prefix.
            Assert.Contains("FB event: Pause 1", Log);
        }


        [Fact]
        public void A_win_game_over_or_pause_posts_the_modes_score()
        {
            var host = Menu();
            var progress = Field<GameProgressData>("DataController", "m_GameProgress");
            Tap(host, "PlayLevelButton");
            host.Frames(5);
            Raise(host, GameEvent.TEST_WIN);
            // A level win posts 1 to both level boards.
            Assert.Equal(1, Best("lb_level_best"));
            Assert.Equal(1, Best("lb_level_star"));

            Tap(host, "ClearMenuButton");
            Tap(host, "TabClassic");
            Tap(host, "PlayClassicButton");
            host.Frames(5);
            // Set directly just before pausing, so the pause has a known value to post.
            progress.BestTurnClassic = 4;
            Tap(host, "PauseButton");
            Assert.Equal(4, Best("lb_classic_turn"));
            // The board's best, if higher, replaces the local best.
            ServicesManager.Score().SetNewBestHighScore(9, "lb_classic_turn");
            Tap(host, "PauseResumeButton");
            Tap(host, "PauseButton");
            // The next pause reads the board's 9, which is higher than the local 4, and writes it
            // into the local progress.
            Assert.Equal(9, progress.BestTurnClassic);

            Tap(host, "PauseMenuButton");
            Tap(host, "Tab100");
            Tap(host, "Play100Button");
            host.Frames(5);
            progress.ScoreBalls100 = 42;
            Tap(host, "PauseButton");
            Assert.Equal(42, Best("lb_balls100_score"));
            Tap(host, "PauseResumeButton");
            progress.ScoreBalls100 = 50;
            // A game over posts the current score as well. The local best also rises to 50.
            Raise(host, GameEvent.TEST_GAME_OVER);
            Assert.Equal(50, Best("lb_balls100_score"));
            Assert.Equal(50, progress.BestScore100);
        }

        [Fact]
        public void The_leaderboard_gives_each_modes_rows_with_rank_name_score_and_flag()
        {
            // Started without the frame count, because this test only needs the data controller's
            // prefab, not any menu play.
            StartHost();
            var board = new LeaderBoardSystem();
            // A new board has no classic data until SetDataClassic is called.
            Assert.False(board.IsHaveData(Mode.Classic));
            Sprite us = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero, 100f);
            Sprite vn = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero, 100f);
            board.SetUsersName(new Dictionary<string, string> { ["a"] = "Ann", ["b"] = "Bob" });
            // User "b" has the flag code "zz", which has no sprite in the map. Its row later shows
            // the "us" sprite.
            board.SetFlag(new Dictionary<string, string> { ["a"] = "vn", ["b"] = "zz" }, new Dictionary<string, Sprite> { ["us"] = us, ["vn"] = vn });
            board.SetDataClassic(new Dictionary<string, int> { ["a"] = 12, ["b"] = 7 });
            board.SetDataBalls100(new Dictionary<string, int> { ["b"] = 300 });
            board.SetDataLevel(new Dictionary<string, Score2> { ["a"] = new Score2 { x = 5, y = 40 } });
            board.SetUserViewPrefab(Field<LeaderBoardData>("DataController", "m_LeaderBoardData").prefabUserUI);
            // A bare scroller object. It is needed only as the argument to the cell-count and
            // cell-view calls.
            var scroller = new GameObject("Board").AddComponent<EnhancedUI.EnhancedScroller.EnhancedScroller>();

            // Reads the text of the named child of a row view.
            string Row(LBUserUI row, string part) => row.transform.Find(part).GetComponent<Text>().text;
            board.SetMode(Mode.Classic);
            Assert.Equal(2, board.GetNumberOfCells(scroller));
            var cell = (LBUserUI)board.GetCellView(scroller, 1, 0);
            board.ScrollCellIndex(1, cell);
            // In classic mode the two users are ranked by score, highest first: Ann 12 is rank 1
            // and Bob 7 is rank 2.
            Assert.Equal(new[] { "2", "Bob", "7" }, new[] { Row(cell, "Rank"), Row(cell, "Name"), Row(cell, "Score") });
            Assert.Same(us, cell.transform.Find("Flag").GetComponent<Image>().sprite);
            // Classic rows hide the sub-score, which only level mode fills.
            Assert.False(cell.transform.Find("SubScore").gameObject.activeSelf);

            board.SetMode(Mode.Level);
            Assert.Equal(1, board.GetNumberOfCells(scroller));
            board.ScrollCellIndex(0, cell);
            // Level mode shows the Score2 y value (40) as the score and the x value (5) as the
            // sub-score.
            Assert.Equal(new[] { "1", "Ann", "40", "5" }, new[] { Row(cell, "Rank"), Row(cell, "Name"), Row(cell, "Score"), Row(cell, "SubScore") });
            Assert.Same(vn, cell.transform.Find("Flag").GetComponent<Image>().sprite);

            // The same cell view is refilled for each mode by ScrollCellIndex. Only name and score
            // are checked for the 100-ball board.
            board.SetMode(Mode.OneHundred);
            board.ScrollCellIndex(0, cell);
            Assert.Equal(new[] { "Bob", "300" }, new[] { Row(cell, "Name"), Row(cell, "Score") });
        }


        [Fact]
        public void Notifications_are_scheduled_in_the_background_and_cleared_on_return()
        {
            var host = Menu();
            // Nothing is scheduled while the app is in the foreground.
            Assert.Empty(LocalNotification.Scheduled);
            host.Execute("pause");
            // Delays are in milliseconds: 24 × 60 × 60000 = 86,400,000 for one day (id 1), and 7
            // times that, 604,800,000, for one week (id 2).
            Assert.Equal(new[] { (1, 24 * 60 * 60000L), (2, 7 * 24 * 60 * 60000L) }, LocalNotification.Scheduled.Select(n => (n.id, n.delayMs)));
            Assert.Contains(Log, line => line.StartsWith("Notification 1 in 86400000 ms: Brick Breaker: "));
            host.Execute("resume");
            // Resume removes every pending notification, so none is scheduled while the game is
            // open.
            Assert.Empty(LocalNotification.Scheduled);
        }

        [Fact]
        public void A_fixed_time_notification_waits_for_that_time_tomorrow_and_a_test_one_comes_at_once()
        {
            var host = Menu();
            // The configs are changed on the live controller before the pause, so scheduling uses
            // these values.
            var daily = Field<NotiConfig>("NotiController", "m_DailyNoti");
            daily.Type = ScheduleType.TimeStatic;
            daily.TimeStatic = new TimeSimple { hour = 9, min = 30 };
            // An empty sound name turns the notification's sound off, as the first.sound check
            // shows.
            daily.Sound = "";
            Field<NotiConfig>("NotiController", "m_OneWeekNoti").isTest = true;
            // Today at midnight, plus one day, plus 9.5 hours, is 09:30 tomorrow.
            DateTime tomorrow = DateTime.Now.Date.AddDays(1).AddHours(9.5);
            host.Execute("pause");

            LocalNotification.Notification first = LocalNotification.Scheduled[0];
            // The firing time, found by adding the delay to now, must fall within two minutes
            // before 09:30 tomorrow.
            Assert.InRange(DateTime.Now.AddMilliseconds(first.delayMs), tomorrow.AddMinutes(-2), tomorrow);
            Assert.False(first.sound);
            // The test-flagged weekly notification gets a zero delay and keeps its sound.
            Assert.Equal(0, LocalNotification.Scheduled[1].delayMs);
            Assert.True(LocalNotification.Scheduled[1].sound);
        }


        [Fact]
        public void Debug_tools_log_the_grid_an_object_and_the_player_and_set_the_time_scale()
        {
            var host = Menu();
            Tap(host, "PlayLevelButton");
            host.Frames(5);
            // Picks the grid cell "8,0", which holds an object right after a level starts, as the
            // next log line confirms.
            host.Execute("set DebugController DebugRowCol 8,0");
            host.Execute("button DebugController LogRowCol");
            Assert.Contains("isHasObj: True", Log);
            // Substring(7) strips the seven-character "objID: " prefix and leaves the id, which is
            // then used to look up that object.
            string id = Log.Last(line => line.StartsWith("objID: ")).Substring(7);
            host.Execute("set DebugController DebugObjID " + id);
            host.Execute("button DebugController LogObj");
            Assert.Equal("isDisable: False", Log.Last());
            host.Execute("set DebugController DebugObjID -1");
            host.Execute("button DebugController LogObj");
            // An id that is not a key becomes an Exception line in the log instead of ending the
            // test.
            Assert.StartsWith("Exception: System.Collections.Generic.KeyNotFoundException", Log.Last());
            foreach (string button in new[] { "TestPlayButton", "TestLeaderboardButton", "TestShopButton" })
            {
                Assert.True(host.Click(button));
            }
            // The last nine log lines, in order, come from the three test buttons: the simple
            // event and parameter, then the event with its parameter list, one item per line.
            Assert.Equal(new[] { "Event: PLAY", "Event: LEADER_BOARD", "Param: test simple param", "Event: SHOP", "Params: ", "test param 1", "test param 2", "3", "4" }, Log.TakeLast(9));

            // Each debug button sets a fixed time scale. The last one restores 1, so the test does
            // not leave time slowed or frozen.
            foreach ((string button, float scale) in new[] { ("TestSlow1", 0.1f), ("TestSlow2", 0.05f), ("TestPause", 0f), ("TestResume", 1f) })
            {
                host.Execute("button GameController " + button);
                Assert.Equal(scale, Time.timeScale);
            }
        }

        [Fact]
        public void With_the_mobile_log_off_the_game_logs_nothing_and_hides_the_reporter()
        {
            Pref("Normal_TutorialHandKey", "1");
            // Created with GameHost.Create instead of StartHost, so the debug config can be
            // changed before any frame runs.
            var host = GameHost.Create(DataPath);
            try
            {
                // Turned off before the first frames, so both the reporter setup and the logging
                // see it off.
                Field<DebugConfig>("DebugController", "m_DebugConfig").isMobileLog = false;
                host.Frames(10);
                Assert.False(Shown("DebugReporter"));
                Log.Clear();
                Tap(host, "PlayLevelButton");
                Assert.Empty(Log);
            }
            finally
            {
                // The Unity logger is shared by all tests. It is turned back on even if an
                // assertion fails, so later tests can still read their logs.
                Debug.unityLogger.logEnabled = true;
            }
        }


        [Fact]
        public void The_ball_tuning_panel_sets_the_level_balls_and_keeps_them()
        {
            var host = Menu();
            Tap(host, "SettingButton");
            Tap(host, "PanelEditButton");
            // Text that is not a number in the speed field must not throw.
            Assert.True(GameHost.Type("Speed", "fast"));
            Assert.DoesNotContain(Log, l => l.StartsWith("Exception"));
            Assert.True(GameHost.Type("NumberBalls", "30"));
            Assert.True(GameHost.Type("Speed", "12.5"));
            // The same button closes the panel again. The prefs are read only after closing, which
            // is when the values are stored.
            Tap(host, "PanelEditButton");
            Assert.False(Shown("PanelEdit"));
            Assert.Equal(30, PlayerPrefs.GetInt("Edit_NumberBalls"));
            Assert.Equal(12.5f, PlayerPrefs.GetFloat("Edit_Speed"));
            host.Execute("quit");

            // After a restart, a level starts with the saved ball count, so the panel's value is
            // both kept and used.
            host = StartHost(10);
            Tap(host, "PlayLevelButton");
            host.Frames(5);
            Assert.Equal("30", TextOf("BallCountText"));
        }


        [Fact]
        public void Every_20th_level_asks_for_a_rating_again_after_Later_and_not_after_Rate_Now_or_No_thanks_and_the_facebook_button_opens_the_page()
        {
            var host = Menu();
            Tap(host, "SettingButton");
            Tap(host, "FacebookButton");
            // The Facebook button opens the studio page through OpenURL, which shows up as a log
            // line.
            Assert.Contains("OpenURL: https://www.facebook.com/examplegamestudio/", Log);
            Tap(host, "CloseSettingButton");

            Tap(host, "PlayLevelButton");
            host.Frames(5);
            var levels = Field<ListLevelsData>("LevelScreenController", "m_ListLevelDatas");
            NativeToolkit.Dialogs.Clear();
            Raise(host, GameEvent.TEST_GAME_OVER);
            // A game over on level 1 does not ask for a rating.
            Assert.Empty(NativeToolkit.Dialogs);
            // As if level 1 were won 19 times in a row, the 20th level is played.
            for (int i = 0; i < 19; i++)
            {
                levels.SetPlayNext();
            }
            Raise(host, GameEvent.TEST_GAME_OVER);
            // On the 20th level, one game over brings up one rating dialog.
            Assert.StartsWith("Enjoying Brick Breaker Legends?", NativeToolkit.Dialogs.Single());
            host.Execute("answer Later");
            // "Later" leaves the Rate flag false, so the next game over asks again and the dialog
            // count reaches two.
            Assert.False(ServicesManager.DataNormal().GetBool("Rate"));
            Raise(host, GameEvent.TEST_GAME_OVER);
            Assert.Equal(2, NativeToolkit.Dialogs.Count);
            host.Execute("answer No thanks");
            // "No thanks" sets the flag. With it set, another game over adds no dialog.
            Assert.True(ServicesManager.DataNormal().GetBool("Rate"));
            Raise(host, GameEvent.TEST_GAME_OVER);
            Assert.Equal(2, NativeToolkit.Dialogs.Count);

            // The flag is cleared by hand so the win path can be tested. After the 1.5 s wait, the
            // win shows the dialog, and "Rate Now" sets the flag again.
            ServicesManager.DataNormal().SetBool("Rate", false);
            Raise(host, GameEvent.TEST_WIN);
            host.Wait(1.5f);
            host.Execute("answer Rate Now");
            Assert.Equal(3, NativeToolkit.Dialogs.Count);
            Assert.True(ServicesManager.DataNormal().GetBool("Rate"));
        }


        [Fact]
        public void The_promo_video_plays_from_a_file_address_and_a_network_address_fails()
        {
            var host = Menu();
            byte[] bytes = { 1, 2, 3, 4 };
            string source = Path.Combine(DataPath, "promo.mp4");
            // Four known bytes are written, so the copy can be compared byte for byte.
            File.WriteAllBytes(source, bytes);
            host.Execute("video " + new Uri(source).AbsoluteUri);
            host.Frames(2);
            VideoPlayer player = GameHost.Find("PromoVideo").GetComponent<VideoPlayer>();
            Assert.True(player.isPlaying);
            // The player does not read the given source path. It plays a fixed file in the data
            // folder that holds the same bytes, so the source was copied there.
            Assert.Equal(Path.Combine(DataPath, "VideoAdsEVROVIA.mp4"), player.url);
            Assert.Equal(bytes, File.ReadAllBytes(player.url));

            // A fresh host is started for the network case.
            host = StartHost(10);
            host.Execute("video http://example.com/promo.mp4");
            host.Frames(2);
            // An http address does not start playback.
            Assert.False(GameHost.Find("PromoVideo").GetComponent<VideoPlayer>().isPlaying);
        }
    }
}
