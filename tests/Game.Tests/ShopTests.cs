/*
 * Drives the whole game through its UI by clicking named objects, then checks the saved data, the
 * log lines and the native dialogs. Private UserData, GameProgressData and RewardData are read
 * through the Field helper on controllers under the host root. StartWith runs a first start so the
 * data is saved, then edits the saved JSON in PlayerPrefs and starts again. Restart repeats the
 * same quit, edit and start steps. The log is cleared before each new start, so log checks see
 * only the latest run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORLAVIA;
using Host;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The shop, purchases, rewards, the daily reward and the ads.</summary>
    public class ShopTests : GameTest
    {
        /// <summary>
        /// The host of the latest start. Start replaces it, so the properties below always read the
        /// current run.
        /// </summary>
        private GameHost m_Host;

        /// <summary>
        /// Each access looks the field up again, so values read after a restart come from the new
        /// DataController.
        /// </summary>
        private UserData User => Field<UserData>(m_Host.Root.GetComponentInChildren<DataController>(), "m_UserData");

        private GameProgressData Progress => Field<GameProgressData>(m_Host.Root.GetComponentInChildren<DataController>(), "m_GameProgress");

        /// <summary>
        /// Ruby plus the three skill counts, so a reward of any of these types shows up as growth
        /// by its amount.
        /// </summary>
        private int Balances => User.Ruby + User.LightningSkillCount + User.AddBallSkillCount + User.UndoSkillCount;

        /// <summary>
        /// Counts log lines that match exactly, not by prefix.
        /// </summary>
        private int Lines(string line) => Log.Count(l => l == line);

        /// <summary>
        /// A first start (menu, no tutorial) saves the data; the saved user data and progress are then changed as the
        /// next start reads them, and the game starts again at the menu.
        /// </summary>
        private GameHost StartWith(Action<JObject> user, Action<JObject> progress = null)
        {
            Pref("Normal_TutorialHandKey", "1");
            // One frame of the first start is run only so the saved keys exist for Edit to parse.
            Start(1).Quit();
            Edit("Secure_UserData", user);
            Edit("Secure_GameProgress", progress);
            Log.Clear();
            return Start(10);
        }

        /// <summary>
        /// Starts the game; the balls and aim dots an earlier scene left in the game's static maps are dropped first,
        /// as a new process would have none.
        /// </summary>
        private GameHost Start(int frames)
        {
            // The ids are copied with ToArray first, because Remove changes the maps they come
            // from.
            foreach (int id in Components.MapBall.GetArrayObjID().Concat(Components.MapPreviewBall.GetArrayObjID()).ToArray())
            {
                Components.Remove(id);
            }
            return m_Host = StartHost(frames);
        }

        private void Edit(string key, Action<JObject> edit)
        {
            // Parsing needs the key to be saved already, which is why StartWith runs a first
            // start. A null edit still rewrites the value unchanged.
            JObject saved = JObject.Parse(PlayerPrefs.GetString(key));
            edit?.Invoke(saved);
            PlayerPrefs.SetString(key, saved.ToString(Formatting.None));
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Taken once when the class loads. It is written into the JSON as a DateTime one day
        /// before now.
        /// </summary>
        private static readonly DateTime Yesterday = DateTime.Now.AddDays(-1);

        /// <summary>Quits, then starts again with the saved data changed.</summary>
        private void Restart(Action<JObject> user = null)
        {
            m_Host.Quit();
            Edit("Secure_UserData", user);
            Log.Clear();
            Start(10);
        }

        /// <summary>Shoots at a screen point, then waits until the balls are back or the round is over.</summary>
        private void Shoot(Vector3 screen)
        {
            ShootAt(m_Host, screen);
            // Twelve seconds of game time are enough for the checks that follow to see the shot's
            // outcome.
            m_Host.Wait(12f);
        }

        /// <summary>Plays the level to its clear, each shot at the lowest brick left.</summary>
        private void ClearLevel(string playButton)
        {
            m_Host.Click("TabLevel");
            m_Host.Click(playButton);
            m_Host.Frames(10);
            // At most 15 shots, stopping as soon as LevelClear appears. The assert below fails if
            // 15 were not enough.
            for (int shot = 0; shot < 15 && GameHost.Find("LevelClear") == null; shot++)
            {
                // Picks the enabled hit point lowest on screen (smallest world y) and turns its
                // position into a screen point.
                Shoot(Camera.main.WorldToScreenPoint(Components.MapHitPoint.GetArrayObjID().Where(id => !Components.MapIsDisable.Get(id).Value)
                    .Select(id => Components.MapTransform.Get(id).Value.position).OrderBy(p => p.y).First()));
            }
            Assert.NotNull(GameHost.Find("LevelClear"));
        }

        /// <summary>Plays one round of the 100-balls mode, which one shot ends.</summary>
        private void PlayHundredRound()
        {
            m_Host.Click("Tab100");
            m_Host.Click("Play100Button");
            m_Host.Frames(10);
            Shoot(new Vector3(540f, 1200f));
        }

        [Fact]
        public void A_locked_ball_costs_its_price_is_selected_and_used_by_later_balls_and_too_little_ruby_buys_nothing()
        {
            // 600 ruby is exactly what BallSkin3 costs here, since buying it leaves 0.
            StartWith(u => u["Ruby"] = 600);
            m_Host.Click("TabShop");
            m_Host.Click("TabBallShop");
            m_Host.Frames(1);

            m_Host.Click("BallSkin3");
            Assert.Equal(0, User.Ruby);
            Assert.Equal("0", TextOf("ShopRubyText"));
            Assert.True(User.IsUnlockBalls[3]);
            Assert.Equal(3, User.BallIndex);
            Assert.NotNull(GameHost.Find("BallSkin3Selected"));
            Assert.NotNull(GameHost.Find("BallSkin0Unlocked"));

            // With 0 ruby, a click on locked ball 1 opens the shop instead, which is seen as one
            // more "Log click shop" line. The ball stays locked and ball 3 stays selected.
            int shopOpened = Lines("Log click shop");
            m_Host.Click("BallSkin1");
            Assert.Equal(shopOpened + 1, Lines("Log click shop"));
            Assert.False(User.IsUnlockBalls[1]);
            Assert.Equal(3, User.BallIndex);

            m_Host.Click("BallSkin0");
            Assert.Equal(0, User.BallIndex);
            // Selecting an owned ball again is free, so the ruby stays 0.
            m_Host.Click("BallSkin3");
            Assert.Equal(0, User.Ruby);

            // The selection survives a restart: every ball spawned by a shot uses the Ball3
            // sprite.
            Restart();
            m_Host.Click("PlayLevelButton");
            m_Host.Frames(10);
            Shoot(new Vector3(540f, 1200f));
            int[] balls = Components.MapBall.GetArrayObjID();
            Assert.NotEmpty(balls);
            Assert.All(balls, id => Assert.Equal("Ball3", Components.MapBall.Get(id).Renderer.sprite.name));
        }

        [Fact]
        public void Store_clicks_answer_unpaid_and_grant_nothing_restore_finds_nothing_and_the_popup_shop_stops_time()
        {
            StartWith(null);
            // Cleared so that dialog indexes count from this test's clicks.
            NativeToolkit.Dialogs.Clear();
            // Snapshots every granted field as one JSON string, so a single equality check proves
            // nothing changed.
            Func<string> granted = () => JsonConvert.SerializeObject(new { User.Ruby, User.LightningSkillCount, User.AddBallSkillCount, User.UndoSkillCount, User.IsNoAds, User.IsBoughtAnyIap, User.IsBoughtStarter });
            string before = granted();
            m_Host.Click("TabShop");
            foreach (string item in new[] { "ShopPack1", "ShopRuby4", "ShopNoAds" })
            {
                Assert.True(m_Host.Click(item));
            }
            m_Host.Click("SettingButton");
            m_Host.Frames(1);
            m_Host.Click("RestoreButton");
            m_Host.Click("CloseSettingButton");

            // Three purchase failures plus the restore message.
            Assert.Equal(4, NativeToolkit.Dialogs.Count);
            Assert.All(NativeToolkit.Dialogs.Take(3), d => Assert.StartsWith("Fail!: ", d));
            Assert.StartsWith("Failed: There are no items available to restore", NativeToolkit.Dialogs[3]);

            m_Host.Click("PlayLevelButton");
            m_Host.Frames(10);
            m_Host.Click("IngameShopButton");
            // While the popup shop is open, timeScale is 0 and Time.time does not move over 30
            // frames. It moves again after the close.
            float time = Time.time;
            m_Host.Frames(30);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(time, Time.time);
            Assert.True(m_Host.Click("PopupPack1"));
            Assert.StartsWith("Fail!: ", NativeToolkit.Dialogs.Last());
            m_Host.Click("ClosePopupShopButton");
            m_Host.Frames(30);
            Assert.Null(GameHost.Find("PopupShop"));
            Assert.True(Time.time > time);
            Assert.Equal(before, granted());
        }

        [Fact]
        public void The_shop_items_raise_their_events_with_the_sender_the_listeners_cast()
        {
            var raised = new List<(GameEvent, object)>();
            ShopProbe.Raised = raised;
            Pref("Normal_TutorialHandKey", "1");
            // The host is created directly so the probe can be attached before any frame runs. No
            // saved data needs editing here.
            m_Host = GameHost.Create(DataPath);
            new GameObject("ShopProbe").AddComponent<ShopProbe>().transform.SetParent(m_Host.Root.transform);
            m_Host.Frames(10);

            m_Host.Click("TabShop");
            m_Host.Click("ShopPack1");
            m_Host.Click("ShopRuby4");
            m_Host.Click("ShopNoAds");
            m_Host.Click("ShopWatchVideoButton");
            // The events come in click order, one per item, and each sender is the IapItem behind
            // the clicked row.
            Assert.Equal(new[] { GameEvent.IAP_PACK_CLICK, GameEvent.IAP_RUBY_CLICK, GameEvent.IAP_NOADS_CLICK, GameEvent.RUBY_REWARD_CLICK }, raised.Select(r => r.Item1));
            Assert.Equal(TextOf("ShopPack1Name"), ((IapItem)raised[0].Item2).Name);
            Assert.Equal(TextOf("ShopRuby4Amount"), ((IapItem)raised[1].Item2).Ruby.ToString());
            Assert.True(((IapItem)raised[2].Item2).RemoveAds);
            Assert.Equal(TextOf("ShopFreeRubiesAmount"), ((IapItem)raised[3].Item2).Ruby.ToString());

            m_Host.Click("TabBallShop");
            m_Host.Frames(1);
            m_Host.Click("BallSkin1");
            Assert.Equal(GameEvent.SHOP_BALL_CLICK, raised[4].Item1);
            // For a ball, the sender is the BallUI of the clicked skin itself.
            Assert.Same(GameHost.Find("BallSkin1").GetComponent<BallUI>(), raised[4].Item2);
        }

        private class ShopProbe : MonoBehaviour, IEventListener
        {
            public static List<(GameEvent, object)> Raised;

            /// <summary>
            /// Records only click events sent by an IapItem or a BallUI, so other events raised
            /// during the start are ignored.
            /// </summary>
            public void OnEventRaise(GameEvent gameEvent, object sender, params object[] param)
            {
                if (gameEvent.ToString().EndsWith("_CLICK") && (sender is IapItem || sender is BallUI))
                {
                    Raised.Add((gameEvent, sender));
                }
            }
        }

        [Fact]
        public void A_shop_video_gives_its_ruby_and_uses_one_of_the_days_views_and_the_row_hides_at_zero()
        {
            StartWith(null);
            m_Host.Click("TabShop");
            // Five views a day. Each video adds 20 ruby, so 120 becomes 140 and then 220 after the
            // other four views, and the row is removed at 0.
            Assert.Equal("5", TextOf("ShopVideoCount"));
            m_Host.Click("ShopWatchVideoButton");
            Assert.Equal(140, User.Ruby);
            Assert.Equal("4", TextOf("ShopVideoCount"));
            for (int i = 0; i < 4; i++)
            {
                m_Host.Click("ShopWatchVideoButton");
            }
            Assert.Equal(220, User.Ruby);
            Assert.Equal(0, User.RewardVideoCount);
            Assert.Null(GameHost.Find("ShopFreeRubies"));
        }

        [Fact]
        public void The_days_video_count_comes_back_on_a_new_day_by_the_time_server_and_not_on_the_same_day()
        {
            StartWith(u => u["RewardVideoCount"] = 0);
            m_Host.Click("TabShop");
            Assert.Null(GameHost.Find("ShopFreeRubies"));

            // A restart on the same day leaves the count at 0.
            Restart();
            m_Host.Click("TabShop");
            Assert.Equal(0, User.RewardVideoCount);

            // With the last check dated yesterday, the count refills to 5 and the check date moves
            // to today.
            Restart(u => u["LastTimeCheckReward"] = Yesterday);
            m_Host.Click("TabShop");
            Assert.Equal(5, User.RewardVideoCount);
            Assert.Equal(DateTime.Now.Date, User.LastTimeCheckReward.Value.Date);
            Assert.Equal("5", TextOf("ShopVideoCount"));
            Assert.True(m_Host.Click("ShopWatchVideoButton"));
        }

        [Fact]
        public void With_its_AB_value_a_level_clear_offers_the_treasure_whose_video_grants_it_before_Next()
        {
            // With this AB value, Next cannot be clicked until the treasure's video has been
            // watched.
            Pref("ABTestReward", "1");
            StartWith(null);
            ClearLevel("PlayLevelButton");
            Assert.False(m_Host.Click("ClearNextButton"));
            // The amount is shown as "+N". Balances checks that it was granted, whatever the
            // reward type.
            int amount = int.Parse(TextOf("ClearRewardGoAmount").TrimStart('+'));
            int balances = Balances;

            Assert.True(m_Host.Click("ClearRewardGoButton"));
            Assert.Equal(balances + amount, Balances);
            m_Host.Frames(1);
            Assert.Null(GameHost.Find("ClearRewardLoaded"));
            Assert.True(m_Host.Click("ClearNextButton"));
            m_Host.Frames(10);
            Assert.Contains("Play Level:2", Log);
        }

        [Fact]
        public void Rounds_fill_the_meter_by_mode_and_a_full_meter_grants_its_reward_and_starts_the_next()
        {
            // The meter starts at 70. The one-shot 100-balls round leaves it there, and the level
            // clear adds 10 per star.
            StartWith(null, p => p["CurrentRewardScore"] = 70);
            PlayHundredRound();
            Assert.Equal(70, Progress.CurrentRewardScore);
            m_Host.Click("Balls100ResultMenuButton");
            m_Host.Frames(10);

            ClearLevel("PlayLevelButton");
            Assert.Equal(70 + 10 * Progress.StarLevel, Progress.CurrentRewardScore);

            // A second clear passes the meter's 100: its reward is granted and the meter starts again.
            int balances = Balances;
            // The reward is read before the clear, since filling the meter grants it and moves on
            // to the next one.
            Reward reward = Field<RewardData>(m_Host.Root.GetComponentInChildren<RewardController>(), "m_RewardData").CurrentReward;
            ClearLevel("ClearRetryButton");
            Assert.Equal(balances + reward.Amount, Balances);
            Assert.Equal(0, Progress.CurrentRewardScore);
        }

        [Fact]
        public void The_meter_points_go_by_the_mode_turns_score_or_stars()
        {
            var data = ScriptableObject.CreateInstance<RewardData>();
            data.Rewards = new[] { new RewardWithRatio { type = RewardType.Ruby, Amount = 10, Ratio = 1f } };
            // A fresh progress starts the score at 0. Per the cases, 40 turns give 20, a score of
            // 10000 gives 20 and 3 stars give 30. That totals 70, under the meter's 100, so no
            // reset disturbs the differences.
            data.Init(ScriptableObject.CreateInstance<GameProgressData>());
            var cases = new (Mode, int, int)[]
            {
                (Mode.Classic, 40, 20), (Mode.OneHundred, 10000, 20), (Mode.Level, 3, 30),
            };
            foreach ((Mode mode, int value, int points) in cases)
            {
                int before = data.CurrentScore;
                data.UpdateRewardProgress(mode, value);
                Assert.Equal(points, data.CurrentScore - before);
            }
        }

        [Fact]
        public void The_daily_reward_shows_once_a_calendar_day_grants_the_days_reward_and_moves_to_the_next_day()
        {
            Pref("Normal_TutorialHandKey", "1");
            // The very first start claims day one, 20 ruby, which brings the ruby to 120 and the
            // day to 1.
            Start(10);
            Assert.Contains("Claim reward:20", Log);
            Assert.Equal(1, User.DailyDay);
            Assert.Equal(120, User.Ruby);

            // Starting again on the same day and going back to the menu from a paused level claims
            // nothing.
            Restart();
            m_Host.Click("PlayLevelButton");
            m_Host.Frames(10);
            m_Host.Click("PauseButton");
            m_Host.Frames(1);
            Assert.True(m_Host.Click("PauseMenuButton"));
            m_Host.Frames(10);
            Assert.NotNull(GameHost.Find("MenuScreen"));
            Assert.DoesNotContain(Log, l => l.StartsWith("Claim reward"));

            // Moving the last check to yesterday claims day two, which brings the lightning count
            // to 4.
            Restart(u => u["LastTimeCheckDaily"] = Yesterday);
            Assert.Contains("Claim reward:1", Log);
            Assert.NotNull(GameHost.Find("DailyRewardPanel"));
            Assert.Equal(4, User.LightningSkillCount);
            Assert.Equal(2, User.DailyDay);
        }

        [Fact]
        public void After_the_seventh_day_the_daily_reward_starts_again_at_day_one_of_a_drawn_set()
        {
            // Day index 6 with yesterday's check claims the seventh day's 140 ruby (120 becomes
            // 260). The day goes back to 0 and a set id of 0 or 1 is drawn.
            StartWith(u =>
            {
                u["DailyDay"] = 6;
                u["LastTimeCheckDaily"] = Yesterday;
            });
            Assert.Contains("Claim reward:140", Log);
            Assert.Equal(260, User.Ruby);
            Assert.Equal(0, User.DailyDay);
            Assert.InRange(User.DailySetId, 0, 1);
        }

        [Fact]
        public void The_ad_panel_grants_the_day_once_by_claim_or_close_and_its_video_adds_the_bonus()
        {
            Pref("ABTestReward", "1");
            StartWith(u => u["LastTimeCheckDaily"] = Yesterday);
            Assert.Equal("+50", TextOf("DailyVideoRuby"));
            // The first claim takes the button away, so a second click finds nothing. Closing
            // afterwards grants nothing more.
            m_Host.Click("DailyClaimButton");
            Assert.False(m_Host.Click("DailyClaimButton"));
            m_Host.Click("DailyAdsCloseButton");
            m_Host.Frames(120);
            Assert.Null(GameHost.Find("DailyRewardAdsPanel"));
            Assert.Equal(4, User.LightningSkillCount);

            Restart(u => u["LastTimeCheckDaily"] = Yesterday);
            int ruby = User.Ruby;
            // The video grants the day's reward plus the 50-ruby bonus and closes the panel.
            m_Host.Click("DailyVideoButton");
            m_Host.Frames(120);
            Assert.Equal(ruby + 50, User.Ruby);
            Assert.Equal(4, User.AddBallSkillCount);
            Assert.Null(GameHost.Find("DailyRewardAdsPanel"));

            // A second close while the claim effect plays grants nothing more.
            Restart(u => u["LastTimeCheckDaily"] = Yesterday);
            ruby = User.Ruby;
            // Two quick closes log the 80-ruby claim once and add 80 once.
            m_Host.Click("DailyAdsCloseButton");
            m_Host.Click("DailyAdsCloseButton");
            m_Host.Frames(120);
            Assert.Equal(1, Lines("Claim reward:80"));
            Assert.Equal(ruby + 80, User.Ruby);
        }

        [Fact]
        public void Banners_and_interstitials_show_at_their_points_and_no_ads_skips_them_but_never_the_follow_up()
        {
            StartWith(null);
            PlayHundredRound();
            Assert.Contains("Ads: banner bottom shown", Log);
            Assert.Contains("Ads: banner top shown", Log);
            // The wait passes the interstitial interval, so the retry shows one. The round still
            // starts a second time, as the two "Play 100 Balls:1" lines show.
            m_Host.Wait(60f);
            m_Host.Click("Balls100ResultRetryButton");
            m_Host.Frames(5);
            Assert.Contains("Ads: interstitial shown", Log);
            Assert.Equal(2, Lines("Play 100 Balls:1"));

            // With no ads, no ad is logged as shown, yet the retry still starts the round again.
            Restart(u => u["IsNoAds"] = true);
            PlayHundredRound();
            m_Host.Wait(60f);
            m_Host.Click("Balls100ResultRetryButton");
            m_Host.Frames(5);
            Assert.Equal(2, Lines("Play 100 Balls:1"));
            Assert.DoesNotContain(Log, l => l.StartsWith("Ads:") && l.EndsWith(" shown"));
        }
    }
}
