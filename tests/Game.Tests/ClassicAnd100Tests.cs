using System.Linq;
using System.Reflection;
using DORLAVIA;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Classic and 100-balls modes, the skills, the continue offer and the menu tabs.</summary>
    public class ClassicAnd100Tests : GameTest
    {
        /// <summary>
        /// The row where Classic places each new row of bricks; rows count down towards 0 as the
        /// bricks descend.
        /// </summary>
        private const int TopRow = 13;

        /// <summary>
        /// The live user data of the ScreenController, read by reflection, so tests can set skill
        /// counts and ruby directly and check what a click took from them.
        /// </summary>
        private static UserData User => Field<UserData>("ScreenController", "m_UserData");

        /// <summary>The hit-point bricks still on the board: row and hit points.</summary>
        private static (int Row, int Hp)[] Bricks() => Components.MapHitPoint.GetArrayObjID()
            .Where(id => !Components.MapIsDisable.Get(id).Value)
            .Select(id => (Components.MapObstacle.Get(id).Row, Components.MapHitPoint.Get(id).Value)).ToArray();

        /// <summary>
        /// The 10 frames after Play let the board be built before a test reads Bricks or the texts.
        /// </summary>
        private GameHost Start(string tab, string play)
        {
            Pref("Normal_TutorialHandKey", "1");
            GameHost host = StartHost(10);
            host.Click(tab);
            host.Click(play);
            host.Frames(10);
            return host;
        }

        /// <summary>Aims up, shoots, calls the balls back at once and runs on until the next turn or the end.</summary>
        private static void Shoot(GameHost host, bool recall = true)
        {
            // Aims at x 560 on the default 1080-pixel-wide screen, close to the centre, and high
            // on the 1920-pixel height.
            ShootAt(host, new Vector3(560f, 1000f));
            // The balls get 20 frames in flight before the recall, so the shot has started before
            // it is called back.
            host.Frames(20);
            if (recall)
            {
                host.Click("BallsBackButton");
            }
            // Waits up to 600 frames for the next turn, so a round that never ends fails the
            // assertions instead of hanging the test.
            for (int i = 0; i < 600 && !Shown("BeforeShot"); i++)
            {
                host.Frames(1);
            }
            host.Frames(30);
        }

        /// <summary>Plays shots until the bricks reach the bottom and the offer (or the result) shows.</summary>
        private static int PlayUntilLost(GameHost host, string popup)
        {
            // Stops at 40 shots, or as soon as the offer or the Classic result shows, and returns
            // how many shots it took.
            int shots = 0;
            while (shots < 40 && !Shown(popup) && !Shown("ClassicResult"))
            {
                Shoot(host);
                shots++;
            }
            return shots;
        }

        [Fact]
        public void A_ball_entering_the_black_hole_leaves_from_its_white_hole()
        {
            Pref("Normal_TutorialHandKey", "1");
            GameHost host = StartHost(10);
            var hundred = host.Root.GetComponentInChildren<OneHundredBallController>(true);
            var pool = Field<ListLevelBalls100>(hundred, "m_ListLevels");
            // A pool holding only this level guarantees exactly one black and one white hole,
            // which both Single calls need.
            pool.allLevels = new[] { Resources.Load<LevelData>("Level-100/Level 3") };
            host.Click("Tab100");
            host.Click("Play100Button");
            host.Frames(10);
            int black = Components.MapHole.GetArrayObjID().Single(id => Components.MapHole.Get(id).IsBlackHole);
            int white = Components.MapHole.GetArrayObjID().Single(id => !Components.MapHole.Get(id).IsBlackHole);
            int ball = Components.MapBall.GetArrayObjID()[0];

            // Calls the hit directly instead of aiming a ball into the hole, so the only thing
            // checked is where the ball is placed.
            host.Root.GetComponentInChildren<ObstacleController>().OnBallHit(black, ball);
            // Runs the real game through a GameHost, clicking objects by name, sending touches and
            // events, and advancing frames or seconds before checking what is shown, UI texts,
            // saved user data and the brick, ball and hole entries in Components. Start, Shoot and
            // PlayUntilLost build a session and play turns, and Bricks reads the board left after
            // them. Several tests swap the hundred-balls level pool or set a field through Field
            // before clicking play, so each setup step must come before the clicks that read it.
            // Preferences are written before StartHost, so they are already present on the first
            // frame.
            Assert.Equal(Components.MapTransform.Get(white).Value.position, Components.MapBall.Get(ball).Position);
        }

        [Fact]
        public void Classic_counts_turns_until_a_brick_reaches_the_bottom_and_keeps_the_best_turn()
        {
            GameHost host = Start("TabClassic", "PlayClassicButton");
            Shoot(host);
            // A turn is counted only once its shot ends: after one Shoot the counter reads 1.
            Assert.Equal("1", TextOf("ClassicTurnText"));

            PlayUntilLost(host, "ContinuePopupOld");
            // The loss comes from a brick reaching row 0 or lower, not from the shot limit.
            Assert.Contains(Bricks(), b => b.Row <= 0);
            string turns = TextOf("ClassicTurnText");
            // Before the continue offer is declined, the best-turn text already matches the
            // current count.
            Assert.Equal(turns, TextOf("ClassicBestTurnText"));
            host.Click("CloseContinueButtonOld");
            host.Wait(2f);
            Assert.True(Shown("ClassicResult"));
            Assert.Equal(turns, TextOf("ClassicResultTurnText"));

            host.Click("ClassicResultMenuButton");
            host.Frames(5);
            Assert.Equal(turns + " turns", TextOf("ClassicBestText"));
            host.Quit();

            // A new host reads the saved best, which shows that the best turn outlives the
            // session.
            StartHost(10).Click("TabClassic");
            Assert.Equal(turns + " turns", TextOf("ClassicBestText"));
        }

        [Fact]
        public void Classic_spawns_each_turn_a_top_row_of_bricks_with_the_wave_as_hit_points_and_one_add_ball()
        {
            GameHost host = Start("TabClassic", "PlayClassicButton");
            for (int wave = 1; wave <= 12; wave++)
            {
                // The hit points of the bricks in the top row at this wave.
                int[] top = Bricks().Where(b => b.Row == TopRow).Select(b => b.Hp).ToArray();
                // Each wave places between 3 and 10 bricks, and at least one of them has the wave
                // number as its hit points.
                Assert.InRange(top.Length, 3, 10);
                Assert.Contains(wave, top);
                // From wave 10 some bricks of every fifth wave have twice the hit points.
                Assert.All(top, hp => Assert.True(hp == wave || (hp == 2 * wave && wave % 5 == 0), "wave " + wave + ": " + hp));
                // Exactly one add-ball is placed in the new top row each wave.
                Assert.Single(Components.MapAddBall.GetArrayObjID(), id => Components.MapObstacle.Get(id).Row == TopRow);
                Shoot(host);
            }
        }

        [Fact]
        public void Hundred_balls_is_one_shot_of_a_hundred_balls_whose_score_is_kept_as_the_best()
        {
            GameHost host = Start("Tab100", "Play100Button");
            Assert.Equal("100", TextOf("BallCountText"));
            Assert.Contains(Bricks(), b => b.Hp > 0);

            // No recall, so all 100 balls finish the one shot; after it the result shows and no
            // brick is left.
            Shoot(host, false);
            Assert.True(Shown("Balls100Result"));
            Assert.Empty(Bricks());
            string score = TextOf("Balls100ScoreText");
            // The score text must parse as a positive int, and the result screen repeats it.
            Assert.True(int.Parse(score) > 0);
            Assert.Equal(score, TextOf("Balls100ResultScoreText"));

            host.Click("Balls100ResultMenuButton");
            host.Frames(5);
            Assert.Equal(score + " pts", TextOf("Best100Text"));
        }

        [Fact]
        public void The_hundred_balls_levels_come_each_once_before_any_comes_again_and_never_twice_in_a_row()
        {
            GameHost host = StartHost();
            var pool = Field<ListLevelBalls100>(host.Root.GetComponentInChildren<OneHundredBallController>(true), "m_ListLevels");
            // Twelve draws; the first allLevels.Length of them must all be different, so this
            // holds only while the pool has at most 12 levels.
            LevelData[] rounds = Enumerable.Range(0, 12).Select(_ => pool.GetRandom()).ToArray();
            Assert.Equal(pool.allLevels.Length, rounds.Take(pool.allLevels.Length).Distinct().Count());
            // Each draw is compared with the one before it; the same object twice in a row fails.
            Assert.All(Enumerable.Range(1, rounds.Length - 1), i => Assert.NotSame(rounds[i - 1], rounds[i]));
        }

        [Fact]
        public void A_hundred_balls_brick_sits_where_a_brick_of_the_same_row_sits_in_level_mode()
        {
            GameHost host = Start("TabLevel", "PlayLevelButton");
            // The brick's world y in level mode, before the test goes back to the menu through the
            // pause menu.
            float levelY = GameHost.Find("Brick (8, -2)").transform.position.y;
            host.Click("PauseButton");
            host.Frames(2);
            host.Click("PauseMenuButton");
            host.Frames(10);
            // Only one level in the pool, so the hundred-balls round surely has a brick named
            // Brick (8, -2).
            Field<ListLevelBalls100>(host.Root.GetComponentInChildren<OneHundredBallController>(true), "m_ListLevels").allLevels = new[] { Resources.Load<LevelData>("Level-100/Level 1") };
            host.Click("Tab100");
            host.Click("Play100Button");
            host.Frames(10);
            // Compared to three decimal places, to allow for float rounding in the two layouts.
            Assert.Equal(levelY, GameHost.Find("Brick (8, -2)").transform.position.y, 3);
        }

        [Fact]
        public void A_hundred_balls_level_gets_the_rows_of_its_tallest_obstacle_and_skips_unknown_types()
        {
            Pref("Normal_TutorialHandKey", "1");
            GameHost host = StartHost(10);
            var hundred = host.Root.GetComponentInChildren<OneHundredBallController>(true);
            AddType(hundred, "Tall", 20, 3);
            LevelData level = ScriptableObject.CreateInstance<LevelData>();
            // The third obstacle uses type 999, which is not registered, and must be skipped
            // without an exception, leaving two bricks.
            level.ObsData = new[] { O(0, 14, 0, 5), O(20, 13, 3, 5), O(999, 5, 0, 1) };
            Field<ListLevelBalls100>(hundred, "m_ListLevels").allLevels = new[] { level };
            host.Click("Tab100");
            host.Click("Play100Button");
            host.Frames(10);
            // Any logged exception counts as a failure here, even one the game catches and logs.
            Assert.DoesNotContain(Log, l => l.StartsWith("Exception"));
            // The level table is expected to get 16 rows for these obstacles.
            Assert.Equal(16, Components.LevelTable.Rows);
            Assert.Equal(2, Bricks().Length);
        }

        [Fact]
        public void Hundred_balls_scores_each_break_of_a_turn_ten_more_than_the_one_before_and_a_win_is_kept_as_best()
        {
            GameHost host = Start("Tab100", "Play100Button");
            ShootAt(host, new Vector3(560f, 1000f));
            host.Wait(3f);
            // Bricks broken in the first three seconds of the shot, counted from the disabled
            // flag.
            int broken = Components.MapHitPoint.GetArrayObjID().Count(id => Components.MapIsDisable.Get(id).Value);
            Assert.True(broken > 1);
            // Break k of a turn scores 10k, so n breaks score 10 + 20 + ... + 10n = 5n(n + 1); for
            // example 3 breaks give 10 + 20 + 30 = 60 = 5·3·4.
            Assert.Equal((5 * broken * (broken + 1)).ToString(), TextOf("Balls100ScoreText"));

            // A lightning that breaks every brick wins the next round with every brick scored.
            host.Wait(30f);
            host.Click("Balls100ResultRetryButton");
            host.Frames(10);
            // A lightning share of 1 takes all of each brick's hit points, so the lightning breaks
            // every brick and wins the round.
            Field<SkillData>("SkillController", "m_SkillData").LightningHpPercent = 1f;
            int bricks = Bricks().Length;
            host.Click("SkillLightningButton");
            host.Frames(5);
            Assert.True(Shown("Balls100Result"));
            // All of them break in one turn, so the best score follows the same 5n(n + 1) sum with
            // n = bricks.
            Assert.Equal(5 * bricks * (bricks + 1), Field<GameProgressData>("DataController", "m_GameProgress").BestScore100);
        }

        [Fact]
        public void The_add_ball_of_a_new_Classic_row_comes_in_any_column()
        {
            GameHost host = Start("TabClassic", "PlayClassicButton");
            var classic = host.Root.GetComponentInChildren<ClassicController>();
            // SpawnNewRow is private, so it is reached by reflection and called with 1 as its only
            // argument.
            MethodInfo spawnNewRow = typeof(ClassicController).GetMethod("SpawnNewRow", BindingFlags.Instance | BindingFlags.NonPublic);
            // 130 rows give every one of the 13 columns, -6 to 6, many chances to get an add-ball;
            // the test expects all of them to appear.
            for (int i = 0; i < 130; i++)
            {
                spawnNewRow.Invoke(classic, new object[] { 1 });
            }
            Assert.Equal(Enumerable.Range(-6, 13), Components.MapAddBall.GetArrayObjID().Select(id => Components.MapObstacle.Get(id).Col).Distinct().OrderBy(c => c));
        }

        [Fact]
        public void Lightning_takes_its_share_of_every_brick_add_balls_adds_for_the_turn_and_undo_restores_the_board()
        {
            GameHost host = Start("TabClassic", "PlayClassicButton");
            // Four turns build a board with several rows and varied hit points.
            for (int i = 0; i < 4; i++)
            {
                Shoot(host);
            }
            var before = Bricks();
            host.Click("SkillLightningButton");
            host.Frames(5);
            // The lightning halves each brick with integer division, and a brick left at 0
            // disappears: 5 becomes 2, 1 becomes 0 and the brick goes.
            var expected = before.Select(b => (b.Row, b.Hp / 2)).Where(b => b.Item2 > 0).OrderBy(b => b).ToArray();
            Assert.Equal(expected, Bricks().OrderBy(b => b).ToArray());
            // The skill count falls to 2 after one use.
            Assert.Equal("2", TextOf("LightningCount"));

            host.Click("SkillAddBallButton");
            host.Frames(5);
            // The add-ball skill raises the count for this turn to 11, and after the next shot it
            // falls back to 1, so the extra balls last one turn.
            Assert.Equal("11", TextOf("BallCountText"));
            Assert.Equal("2", TextOf("AddBallCount"));

            var board = Bricks().OrderBy(b => b).ToArray();
            ShootAt(host, new Vector3(560f, 1000f));
            // Stopped mid-shot, while the board has changed but the turn has not ended.
            host.Wait(1.5f);
            Assert.NotEqual(board, Bricks().OrderBy(b => b).ToArray());
            host.Click("SkillUndoButton");
            host.Frames(30);
            Assert.Equal(board, Bricks().OrderBy(b => b).ToArray());
            // The undo restores the board and the before-shot state, and its count falls to 2.
            Assert.Equal(2, User.UndoSkillCount);
            Assert.True(Shown("BeforeShot"));

            Shoot(host);
            Assert.Equal("1", TextOf("BallCountText"));
        }

        [Fact]
        public void A_skill_is_paid_from_its_count_then_from_ruby_and_with_neither_the_shop_opens_and_nothing_is_used()
        {
            GameHost host = Start("TabClassic", "PlayClassicButton");
            Shoot(host);
            // One lightning in stock, no add-balls and 250 ruby, so each click's cost can be read
            // from these fields.
            User.LightningSkillCount = 1;
            User.AddBallSkillCount = 0;
            User.Ruby = 250;

            host.Click("SkillLightningButton");
            // The first lightning uses the stock and leaves ruby alone.
            Assert.Equal((0, 250), (User.LightningSkillCount, User.Ruby));
            host.Click("SkillLightningButton");
            // With the stock empty, a lightning costs 200 ruby: 250 becomes 50.
            Assert.Equal((0, 50), (User.LightningSkillCount, User.Ruby));
            Assert.False(Shown("PopupShop"));

            var board = Bricks().OrderBy(b => b).ToArray();
            // With 50 ruby, neither the lightning nor the add-ball can be paid: the shop opens,
            // and ruby, the board and the ball count stay as they were.
            host.Click("SkillLightningButton");
            host.Click("SkillAddBallButton");
            Assert.True(Shown("PopupShop"));
            Assert.Equal(50, User.Ruby);
            Assert.Equal(board, Bricks().OrderBy(b => b).ToArray());
            Assert.Equal("1", TextOf("BallCountText"));

            host.Click("ClosePopupShopButton");
            User.Ruby = 100;
            // An add-ball paid with ruby costs 100: 100 becomes 0, and the ball count for the turn
            // becomes 11.
            host.Click("SkillAddBallButton");
            Assert.Equal(0, User.Ruby);
            Assert.Equal("11", TextOf("BallCountText"));
        }

        [Fact]
        public void Paying_the_continue_clears_the_bottom_rows_and_play_goes_on_until_the_limit()
        {
            GameHost host = Start("TabClassic", "PlayClassicButton");
            PlayUntilLost(host, "ContinuePopupOld");
            // The first continue costs 50 and its countdown starts at 10.
            Assert.Equal("50", TextOf("ContinuePriceOld"));
            Assert.Equal("10", TextOf("ContinueTimeOld"));
            int ruby = User.Ruby;

            host.Click("ContinueButtonOld");
            host.Frames(5);
            Assert.Equal(ruby - 50, User.Ruby);
            Assert.False(Shown("ContinuePopupOld"));
            // Paying clears every brick in rows 0 to 2.
            Assert.DoesNotContain(Bricks(), b => b.Row < 3);

            // After the paid continue, the next loss gives no offer and goes straight to the
            // Classic result.
            int shots = PlayUntilLost(host, "ContinuePopupOld");
            Assert.True(shots > 1);
            Assert.False(Shown("ContinuePopupOld"));
            Assert.True(Shown("ClassicResult"));
            host.Wait(2f);
            Assert.Equal(TextOf("ClassicTurnText"), TextOf("ClassicResultTurnText"));
        }

        [Fact]
        public void Each_continue_costs_its_price_the_shop_opens_when_ruby_is_short_and_after_three_the_game_is_over()
        {
            // With this preference the offer uses the ContinuePopup objects instead of the
            // ContinuePopupOld ones.
            Pref("ABTestContinue", "1");
            GameHost host = Start("TabClassic", "PlayClassicButton");
            User.Ruby = 120;
            // The event opens the offer directly, without playing until a loss.
            host.Events.RaiseEvent(GameEvent.SHOW_CONTINUE, null);
            host.Frames(2);
            Assert.Equal("50", TextOf("ContinuePrice"));
            host.Click("ContinueButton");
            Assert.Equal(70, User.Ruby);

            host.Events.RaiseEvent(GameEvent.SHOW_CONTINUE, null);
            host.Frames(2);
            // The price doubles with each paid continue: 50, then 100, then 200.
            Assert.Equal("100", TextOf("ContinuePrice"));
            host.Click("ContinueButton");
            // 70 ruby cannot pay 100: the shop opens and nothing is taken.
            Assert.True(Shown("PopupShop"));
            Assert.Equal(70, User.Ruby);

            User.Ruby = 1000;
            host.Click("ClosePopupShopButton");
            host.Frames(2);
            // Closing the shop returns to the same offer, still at the same price.
            Assert.Equal("100", TextOf("ContinuePrice"));
            host.Click("ContinueButton");
            Assert.Equal(900, User.Ruby);

            host.Events.RaiseEvent(GameEvent.SHOW_CONTINUE, null);
            host.Frames(2);
            Assert.Equal("200", TextOf("ContinuePrice"));
            host.Click("ContinueButton");
            Assert.Equal(700, User.Ruby);
            Assert.False(Shown("ClassicResult"));

            // After three paid continues, a fourth offer is not shown and the game goes to the
            // result, taking no ruby.
            host.Events.RaiseEvent(GameEvent.SHOW_CONTINUE, null);
            host.Frames(2);
            Assert.False(Shown("ContinuePopup"));
            Assert.True(Shown("ClassicResult"));
            Assert.Equal(700, User.Ruby);
        }

        [Fact]
        public void The_continue_offer_closes_into_game_over_when_its_countdown_runs_out()
        {
            GameHost host = Start("TabClassic", "PlayClassicButton");
            host.Events.RaiseEvent(GameEvent.SHOW_CONTINUE, null);
            // Half a second of the 10-second countdown is left, and it shows as 1, so the text is
            // rounded up.
            host.Wait(9.5f);
            Assert.True(Shown("ContinuePopupOld"));
            Assert.Equal("1", TextOf("ContinueTimeOld"));
            Assert.False(Shown("ClassicResult"));

            // One more second runs the countdown out, and the offer closes into the Classic
            // result.
            host.Wait(1f);
            Assert.False(Shown("ContinuePopupOld"));
            Assert.True(Shown("ClassicResult"));
        }

        [Fact]
        public void Menu_tabs_and_swipes_choose_the_mode_the_play_button_starts()
        {
            Pref("Normal_TutorialHandKey", "1");
            GameHost host = StartHost(10);
            Assert.True(Shown("LevelController"));

            // Two held touches and a release: a 500-pixel swipe to the left moves the menu from
            // the level mode to Classic.
            host.Touch(800, 1000, true);
            host.Touch(300, 1000, true);
            host.Touch(300, 1000, false);
            Assert.True(Shown("ClassicController"));
            Assert.False(Shown("LevelController"));
            host.Click("PlayClassicButton");
            host.Frames(10);
            Assert.True(Shown("ClassicTopPanel"));

            host.Click("PauseButton");
            host.Frames(2);
            host.Click("PauseMenuButton");
            host.Frames(10);
            // A 50-pixel swipe is too short to change the mode, so Classic stays shown.
            host.Touch(300, 1000, true);
            host.Touch(350, 1000, true);
            host.Touch(350, 1000, false);
            Assert.True(Shown("ClassicController"));

            // The tab click switches the mode with no swipe, and Play starts the mode that is
            // shown.
            host.Click("Tab100");
            Assert.True(Shown("OneHundredBallController"));
            Assert.False(Shown("ClassicController"));
            host.Click("Play100Button");
            host.Frames(10);
            Assert.True(Shown("Balls100TopPanel"));
        }
    }
}
