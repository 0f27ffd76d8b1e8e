/*
 * Plays level mode through the host scene: start-up and saved progress, level cells, aiming and
 * shooting, each obstacle kind, winning and losing, the star bar and the aiming hand hint. Tests
 * reach the game's state through the static component maps and through private fields read by
 * reflection. Play starts level 1 (or a level built from given obstacles) with the hand hint
 * marked done; EndTurn waits in quarter-second steps until the start ball is back or the game has
 * ended, and RecallTurn shoots straight up and recalls the balls so that a turn passes with little
 * hit. Obstacle objects are named by their spawn row and column, while Row reads the row they are
 * on now.
 */
using System;
using System.Linq;
using DORLAVIA;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Level mode played through the host's scene: start-up, levels, aim and shoot, bricks, win and lose, the hand hint.</summary>
    public class LevelModeTests : GameTest
    {
        // ---- jobs ----

        [Fact]
        public void A_fresh_start_gets_the_defaults_and_a_won_level_survives_quit_and_a_new_start()
        {
            // With the hand hint marked done, the start opens the menu instead of level 1.
            Pref("Normal_TutorialHandKey", "1");
            GameHost host = StartHost(10);
            // The daily reward is read from the log: Substring(13) skips the 13 characters of
            // "Claim reward:", and all such lines are summed.
            int daily = Log.Where(l => l.StartsWith("Claim reward:")).Sum(l => int.Parse(l.Substring(13)));
            // A fresh start has 100 rubies plus whatever daily reward was claimed.
            Assert.Equal((100 + daily).ToString(), TextOf("MenuRubyText"));
            Assert.True(Cell(1).interactable);
            Assert.False(Cell(2).interactable);

            host.Click("LevelCell 1");
            host.Frames(10);
            // Up to 15 turns while no end text is shown, each aimed at the lowest obstacle not yet
            // disabled.
            for (int turn = 0; turn < 15 && TextOf("StateText") == ""; turn++)
            {
                AimAt(host, Components.MapHitPoint.GetArrayObjID().Where(id => !Components.MapIsDisable.Get(id).Value)
                    .Select(id => Components.MapTransform.Get(id).Value.position).OrderBy(p => p.y).First());
                EndTurn(host);
            }
            Assert.Equal("GAME WIN", TextOf("StateText"));
            // Stars and rubies are taken before quitting, to compare with what the next start
            // loads.
            int stars = List().levelStates[0].Star;
            string ruby = Field<UserData>(Controller<DataController>(), "m_UserData").Ruby.ToString();
            host.Execute("quit");

            // The secure save is not set by hand: the next start reads what the game saved.
            Pref("Secure_UserData", "{\"Ruby\":5000}");
            StartHost(10);
            Assert.Equal(ruby, TextOf("MenuRubyText"));
            // Exactly one more level is unlocked after the win.
            Assert.True(Cell(2).interactable);
            Assert.False(Cell(3).interactable);
            Assert.Equal(stars, List().levelStates[0].Star);
            // The stars shown on the cell are counted by their sprite name.
            Assert.Equal(stars, GameObject.Find("LevelCell 1").GetComponent<LevelCellButton>().Stars.Count(s => s.sprite.name == "StarUnlock"));
        }

        [Fact]
        public void A_level_cell_starts_its_level_and_a_locked_one_does_not()
        {
            Pref("Normal_TutorialHandKey", "1");
            GameHost host = StartHost(10);
            // A click on a locked cell reports false and starts no level.
            Assert.False(host.Click("LevelCell 2"));
            host.Frames(10);
            Assert.False(Shown("LevelIndexText"));

            Assert.True(host.Click("LevelCell 1"));
            host.Frames(10);
            Assert.Equal("1", TextOf("LevelIndexText"));
            Assert.Equal("0", TextOf("LevelScoreText"));
            Assert.Equal("20", TextOf("BallCountText"));
            LevelData level = Resources.Load<LevelData>("Level-2/Level 1");
            // Hit points are compared as sorted lists, since spawn order need not follow the
            // data's order.
            Assert.Equal(level.ObsData.Select(o => o.HitPoint).OrderBy(h => h), Components.MapHitPoint.GetArrayObjID().Select(id => Components.MapHitPoint.Get(id).Value).OrderBy(h => h));
            // LastPlayLevel is zero-based, so 0 stands for level 1.
            Assert.Equal(0, Field<GameProgressData>(Controller<DataController>(), "m_GameProgress").LastPlayLevel);
        }

        [Fact]
        public void The_aim_shows_release_fires_balls_bounce_back_and_the_next_turn_starts_where_the_first_landed()
        {
            GameHost host = Play();
            Vector3 start = StartBall.transform.position;
            // A touch this low on the screen shows no aim dots, and its release fires nothing: the
            // start ball stays and the count remains 20.
            host.Touch(540f, 100f, true);
            Assert.Equal(0, AimDots());
            host.Touch(540f, 100f, false);
            host.Frames(10);
            Assert.NotNull(StartBall);
            Assert.Equal("20", TextOf("BallCountText"));

            host.Touch(700f, 1200f, true);
            int dots = AimDots();
            Vector3 dot = Dots().First().position;
            host.Touch(400f, 1200f, true);
            // Moving the held touch keeps the dots and moves the first one.
            Assert.True(dots > 0 && AimDots() > 0 && Dots().First().position != dot);
            host.Touch(400f, 1200f, false);
            // The start ball object is gone while balls are in flight.
            Assert.Null(StartBall);

            BallController balls = Controller<BallController>();
            int first = Field<int[]>(balls, "m_ListBallObjID")[0];
            bool wentUp = false, cameDown = false;
            // Up to 600 frames, until the start ball comes back.
            for (int i = 0; i < 600 && StartBall == null; i++)
            {
                host.Frames(1);
                BallComponent ball = Components.MapBall.Get(first);
                // The first ball stays between the side walls at x = ±2.82.
                Assert.InRange(ball.Position.x, -2.82f, 2.82f);
                wentUp |= ball.Direct.y > 0f;
                // Coming down counts only after the ball has gone up.
                cameDown |= wentUp && ball.Direct.y < 0f;
            }
            Assert.True(wentUp && cameDown);
            Assert.NotEqual("0", TextOf("LevelScoreText"));
            // NextStartPos is where the next turn starts; the start ball and the first 20 balls
            // are all put there.
            Vector3 landed = balls.NextStartPos.Value;
            Assert.NotEqual(start.x, landed.x);
            Assert.Equal(landed.x, StartBall.transform.position.x);
            Assert.All(Field<int[]>(balls, "m_ListBallObjID").Take(20), id => Assert.Equal(landed, Components.MapBall.Get(id).Position));
        }

        [Fact]
        public void Recalling_the_balls_ends_the_turn_at_once()
        {
            GameHost host = Play();
            Assert.False(Shown("BallsBackButton"));
            // Aims at the world origin, straight above a start ball at x 0; the recall comes 12
            // frames after the shot.
            AimAt(host, new Vector3(0f, 0f, 0f));
            host.Frames(12);
            Assert.True(host.Click("BallsBackButton"));
            host.Wait(1f);
            Assert.NotNull(StartBall);
            Assert.Equal(0f, StartBall.transform.position.x);
            // Brick (8, 0) is now on row 7: the recall still ended the turn and moved the board
            // one row down.
            Assert.Equal(7, Row("Brick (8, 0)"));
            Assert.True(Shown("SkillLightningButton"));
        }

        [Fact]
        public void Each_kind_of_brick_does_its_part_when_hit()
        {
            // By the names checked below, 100 to 102 are vertical, horizontal and cross lasers,
            // 200 to 203 column, row, cross and area bombs, 400 an add-ball and 500 a direction
            // changer; most specials have a 5-point brick in their line, and Brick (11, 6) lies in
            // none.
            GameHost host = Play(O(400, 4, 0), O(500, 6, 0),
                O(100, 2, -6), O(0, 7, -6, 5), O(101, 2, 6), O(0, 2, 4, 5), O(102, 4, -4), O(0, 8, -4, 5), O(0, 4, 4, 5),
                O(200, 6, -2, 1), O(0, 9, -2, 5), O(201, 10, 2, 1), O(0, 10, 5, 5), O(202, 12, -3, 1), O(0, 13, -3, 5), O(0, 12, 3, 5),
                O(203, 8, 3, 1), O(0, 9, 4, 5), O(0, 7, 2, 5), O(0, 13, 5, 5), O(0, 11, 6, 5));
            ObstacleController obstacles = Controller<ObstacleController>();
            foreach (string name in new[] { "LaserV (2, -6)", "LaserH (2, 6)", "LaserVH (4, -4)", "BombV (6, -2)", "BombH (10, 2)", "BombVH (12, -3)", "BombA (8, 3)", "Brick (13, 5)" })
            {
                // Hits are applied straight through the controller, without any ball moving.
                obstacles.OnBallHit(Obstacle(name), 0);
            }
            // Lasers take a point from each brick of their column, row or both, and stay until the turn ends.
            Assert.Equal(new[] { 4, 4, 4, 4 }, new[] { Hp("Brick (7, -6)"), Hp("Brick (2, 4)"), Hp("Brick (8, -4)"), Hp("Brick (4, 4)") });
            // The laser stays on the board, marked activated, after its hit.
            Assert.True(Components.MapLaser.Get(Obstacle("LaserV (2, -6)")).IsActivated && !Broken("LaserV (2, -6)"));
            // Explosives break on their last point and break every brick of their column, row, both or around.
            Assert.All(new[] { "BombV (6, -2)", "Brick (9, -2)", "BombH (10, 2)", "Brick (10, 5)", "BombVH (12, -3)", "Brick (13, -3)", "Brick (12, 3)", "BombA (8, 3)", "Brick (9, 4)", "Brick (7, 2)" },
                name => Assert.True(Broken(name), name));
            // The area bomb keeps an idle effect object after breaking.
            Assert.NotNull(Components.MapExplose.Get(Obstacle("BombA (8, 3)")).ObjIdleFX);
            // A normal brick loses one point; one in no line is untouched.
            Assert.Equal(4, Hp("Brick (13, 5)"));
            Assert.Equal(5, Hp("Brick (11, 6)"));
            Assert.NotEqual("0", TextOf("LevelScoreText"));

            // One ball straight up takes the add-ball and is turned by the direction changer.
            Field<BallData>(Controller<LevelController>(), "m_BallData").NumberBalls = 1;
            // Shot straight up so the single ball passes the add-ball at row 4 and the changer at
            // row 6.
            AimAt(host, new Vector3(0f, 0f, 0f));
            int ball = Field<int[]>(Controller<BallController>(), "m_ListBallObjID")[0];
            float changerY = Components.MapTransform.Get(Obstacle("Direction (6, 0)")).Value.position.y;
            // Runs until the ball is half a unit past the changer or 300 frames have passed.
            for (int i = 0; i < 300 && Components.MapBall.Get(ball).Position.y < changerY + 0.5f; i++)
            {
                host.Frames(1);
            }
            Vector3 turned = Components.MapBall.Get(ball).Direct;
            // A nonzero x with |x| <= y means the ball now moves upward at no more than 45 degrees
            // from vertical.
            Assert.True(turned.x != 0f && Mathf.Abs(turned.x) <= turned.y, turned.ToString());
            Assert.True(Broken("AddBall (4, 0)"));
            EndTurn(host);
            // Lasers and the direction changer are removed when the turn ends.
            Assert.All(new[] { "LaserV (2, -6)", "LaserH (2, 6)", "LaserVH (4, -4)", "Direction (6, 0)" }, name => Assert.True(Broken(name), name));
            // One ball plus the add-ball gives 2.
            Assert.Equal("2", TextOf("BallCountText"));
        }

        [Fact]
        public void Clearing_the_board_wins_stars_and_the_next_level_and_bricks_at_the_bottom_lose_after_the_continue_offer()
        {
            // Three bricks over the start: one shot breaks them for 10 + 20 + 30 = 60, two stars by level 1's 60 / 150.
            GameHost host = Play(O(0, 5, 0, 1), O(0, 6, 0, 1), O(0, 7, 0, 1));
            AimAt(host, new Vector3(0f, 0f, 0f));
            EndTurn(host);
            Assert.Equal("GAME WIN", TextOf("StateText"));
            // The clear panel shows after a delay, hence 1.5 seconds of waiting.
            host.Wait(1.5f);
            Assert.True(Shown("LevelClear"));
            Assert.Equal("60", TextOf("ClearScoreText"));
            Assert.Equal(new[] { "StarBigUnlock", "StarBigUnlock", "StarBigLock" }, Enumerable.Range(0, 3).Select(i => GameObject.Find("ClearStar" + i).GetComponent<Image>().sprite.name));
            // Only level 2 gets unlocked; level 3 stays locked.
            Assert.Equal(2, List().levelStates[0].Star);
            Assert.True(List().levelStates[1].IsUnlock);
            Assert.False(List().levelStates[2].IsUnlock);

            // The hand-made level that Play set is dropped before moving on to the next level.
            Controller<LevelController>().CurrentLevel = null;
            Assert.True(host.Click("ClearNextButton"));
            host.Frames(10);
            Assert.Equal("2", TextOf("LevelIndexText"));
            Assert.False(Shown("LevelClear"));
            // Each recalled turn moves level 2's bricks down, until the old continue offer appears
            // or 12 turns pass.
            for (int turn = 0; turn < 12 && !Shown("ContinuePopupOld"); turn++)
            {
                RecallTurn(host);
            }
            Assert.True(Shown("ContinuePopupOld"));
            // Closing the offer without continuing leads to game over.
            Assert.True(host.Click("CloseContinueButtonOld"));
            host.Frames(5);
            Assert.Equal("GAME OVER", TextOf("StateText"));
            Assert.Equal("2", TextOf("FailLevelText"));
            // A loss leaves level 3 locked.
            Assert.False(List().levelStates[2].IsUnlock);

            Assert.True(host.Click("FailRetryButton"));
            host.Frames(10);
            Assert.False(Shown("LevelFail"));
            Assert.Equal("2", TextOf("LevelIndexText"));
            // Retry restarts level 2: Brick (8, 1) is back on its spawn row 8.
            Assert.Equal(8, Row("Brick (8, 1)"));
        }

        [Fact]
        public void The_first_start_plays_level_1_with_the_aiming_hand_until_the_first_aim_and_the_days_reward_waits_for_the_menu()
        {
            // Without the hand-hint pref the first start goes straight into level 1 and holds back
            // the daily reward.
            GameHost host = StartHost(10);
            Assert.Equal("1", TextOf("LevelIndexText"));
            Assert.False(Shown("DailyRewardPanel"));
            Assert.DoesNotContain(Log, l => l.StartsWith("Claim reward"));
            float x = GameObject.Find("AimHand").transform.position.x;
            host.Frames(30);
            // The aiming hand moves over 30 frames.
            Assert.NotEqual(x, GameObject.Find("AimHand").transform.position.x);

            // The first touch hides the hand and stores the hint as done.
            host.Touch(540f, 1200f, true);
            Assert.False(Shown("AimHand"));
            Assert.True(ServicesManager.DataNormal().GetBool("TutorialHandKey"));
            host.Touch(540f, 1200f, false);
            Assert.True(host.Click("PauseButton"));
            host.Frames(1);
            Assert.True(host.Click("PauseMenuButton"));
            host.Frames(10);
            // Leaving for the menu through pause brings up the daily reward, claimed as 20.
            Assert.True(Shown("DailyRewardPanel"));
            Assert.Contains("Claim reward:20", Log);
            host.Execute("quit");

            StartHost(10);
            // The next start opens the menu, with no level and no hand.
            Assert.False(Shown("LevelIndexText"));
            Assert.False(Shown("AimHand"));
        }

        // ---- rules ----

        [Fact]
        public void Each_level_gives_stars_by_its_thresholds_on_cells_of_its_own_and_a_win_unlocks_the_next_level_only()
        {
            StartHost();
            ListLevelsData list = List();
            for (int i = 0; i < list.levelStates.Length; i++)
            {
                LevelData level = Resources.Load<LevelData>("Level-2/Level " + (i + 1));
                // One point below Star2Score gives 1 star and Star2Score gives 2, likewise for 3;
                // with level 1's 60 and 150, 59 gives 1 and 150 gives 3.
                Assert.Equal(new[] { 1, 2, 2, 3 }, new[] { level.Star2Score - 1, level.Star2Score, level.Star3Score - 1, level.Star3Score }.Select(s => list.GetStarFromScore(level, s)));
                // No two obstacles of a level share a row and column.
                Assert.Equal(level.ObsData.Length, level.ObsData.Select(o => (o.Row, o.Col)).Distinct().Count());
                // A horizontal laser has bricks in its row to take points from.
                Assert.All(level.ObsData.Where(o => o.TypeID == 101), laser => Assert.Contains(level.ObsData, o => o.TypeID < 100 && o.Row == laser.Row));
            }

            list.currentIndex = 0;
            list.SetStarCurrentLevel(3);
            // A later lower score does not lower the stored stars: they stay at 3.
            list.SetStarCurrentLevel(1);
            list.SetUnlockNextLevel();
            Assert.Equal(3, list.levelStates[0].Star);
            Assert.Equal(new[] { true, true, false }, list.levelStates.Take(3).Select(s => s.IsUnlock));
            // BestPassLevel becomes 1 after passing level index 0.
            Assert.Equal(1, list.gameProgress.BestPassLevel);

            // The last level has no next: it unlocks itself and "next" plays it again.
            list.currentIndex = list.levelStates.Length - 1;
            list.SetUnlockNextLevel();
            list.SetPlayNext();
            Assert.Equal(list.levelStates.Length - 1, list.currentIndex);
            Assert.Equal(list.levelStates.Length - 1, list.gameProgress.BestPassLevel);
        }

        [Fact]
        public void A_brick_landing_on_row_1_warns_one_on_row_0_loses_and_other_obstacles_there_just_go()
        {
            // A sturdy brick on row 2 and an add-ball on row 1, so each recall moves them one row.
            GameHost host = Play(O(0, 2, 3, 100), O(400, 1, -6));
            RecallTurn(host);
            Assert.Equal(1, Row("Brick (2, 3)"));
            Assert.True(Shown("WarningAlert(Clone)"));
            Assert.True(Broken("AddBall (1, -6)"));
            Assert.False(Shown("ContinuePopupOld"));

            RecallTurn(host);
            Assert.Equal(0, Row("Brick (2, 3)"));
            Assert.True(Shown("ContinuePopupOld"));
            Assert.False(Shown("WarningAlert(Clone)"));
            AimAt(host, new Vector3(0f, 0f, 0f));
            host.Frames(10);
            // Once the offer is shown, a shot starts no balls.
            Assert.False(Field<bool>(Controller<BallController>(), "m_IsBallRunning"));
        }

        [Fact]
        public void Tall_obstacles_get_their_rows_unknown_types_are_skipped_and_a_turn_moves_bricks_through_a_go_through_static()
        {
            GameHost host = Play(levels =>
                {
                    // Type 20 is three rows tall; type 600 is a go-through static obstacle on row
                    // 5.
                    AddType(levels, "Tall", 20, 3);
                    AddType(levels, "Static", 600, 1, true);
                },
                O(0, 7, 3, 100), O(20, 6, 0, 100), O(600, 5, 0), O(0, 4, 0, 100), O(400, 0, -6), O(999, 3, 3, 1));
            // The unknown type 999 is logged and skipped, so 5 of the 6 obstacles spawn.
            Assert.Contains("Error: No Obstacle has ID: 999", Log);
            // 9 rows: the tall obstacle on row 6 with height 3 reaches row 8, so rows 0 through 8
            // count.
            Assert.Equal(9, Components.LevelTable.Rows);
            Assert.Equal(5, Components.MapObstacle.GetArrayObjID().Length);

            // The tall brick falls through the static and pushes the brick under it further down; the add-ball on row 0 just goes.
            RecallTurn(host);
            // The move through the static must raise no exception.
            Assert.DoesNotContain(Log, l => l.StartsWith("Exception"));
            Assert.Equal(new[] { 6, 2, 5, 1 }, new[] { Row("Brick (7, 3)"), Row("Tall (6, 0)"), Row("Static (5, 0)"), Row("Brick (4, 0)") });
            Assert.True(Broken("AddBall (0, -6)"));
        }

        [Fact]
        public void A_high_board_drops_row_by_row_to_row_8_with_5_more_balls_a_step_and_no_shot_meanwhile()
        {
            // Bricks on rows 12 and 13 are above row 8, so the board drops step by step after the
            // turn.
            GameHost host = Play(O(0, 12, 3, 100), O(0, 13, -3, 100));
            // Returns as soon as the start ball is back, while shooting is still locked during the
            // drop.
            RecallTurn(host, false);
            AimAt(host, new Vector3(0f, 0f, 0f));
            // The shot during the drop is ignored: the start ball stays.
            Assert.NotNull(StartBall);
            var steps = new System.Collections.Generic.List<string>();
            // Each time the ball count changes, the brick's row and the new count are noted.
            for (int i = 0; i < 300 && Row("Brick (12, 3)") > 8; i++)
            {
                string balls = TextOf("BallCountText");
                host.Frames(1);
                if (TextOf("BallCountText") != balls)
                {
                    steps.Add(Row("Brick (12, 3)") + ":" + TextOf("BallCountText"));
                }
            }
            // From 20 balls, each one-row step adds 5: row 11 with 25 up to row 8 with 40.
            Assert.Equal(new[] { "11:25", "10:30", "9:35", "8:40" }, steps);
            // The other brick made the same four steps, from 13 to 9.
            Assert.Equal(9, Row("Brick (13, -3)"));

            // From row 8 a turn moves the board one row and adds no balls.
            host.Frames(1);
            RecallTurn(host);
            // One turn from row 8 moves the brick to 7, and the count stays at 40.
            Assert.Equal(7, Row("Brick (12, 3)"));
            Assert.Equal("40", TextOf("BallCountText"));
        }

        [Fact]
        public void The_star_bar_fills_step_by_step_and_lights_a_star_when_it_reaches_its_threshold()
        {
            GameHost host = Play();
            Image bar = GameObject.Find("ProgressBar").GetComponent<Image>();
            Transform stars = GameObject.Find("LevelTopPanel").transform.GetChild(6);
            string Star(int i) => stars.GetChild(i).GetComponent<Image>().sprite.name;
            // The first star is lit at score 0.
            Assert.Equal(new[] { "StarUnlock", "StarLock", "StarLock" }, new[] { Star(0), Star(1), Star(2) });

            // Three 1-point bricks in one turn score 10 + 20 + 30 = 60, level 1's second star (its bar ends at 150).
            foreach (string name in new[] { "Brick (8, -2)", "Brick (8, 2)", "Brick (13, 0)" })
            {
                // Three of level 1's 1-point bricks are hit directly in one turn.
                Controller<ObstacleController>().OnBallHit(Obstacle(name), 0);
            }
            Assert.Equal("60", TextOf("LevelScoreText"));
            // The bar does not move until frames run.
            Assert.Equal(0f, bar.fillAmount);
            host.Frames(6);
            Assert.InRange(bar.fillAmount, 0.05f, 0.15f);
            Assert.Equal("StarLock", Star(1));
            host.Frames(60);
            // 60 of 150 fills the bar to 0.4, checked to 3 decimals.
            Assert.Equal(0.4f, bar.fillAmount, 3);
            Assert.Equal(new[] { "StarUnlock", "StarUnlock", "StarLock" }, new[] { Star(0), Star(1), Star(2) });
        }

        // ---- helpers ----

        private static T Controller<T>() where T : Component => GameObject.Find(typeof(T).Name).GetComponent<T>();

        /// <summary>
        /// Read from the level controller's private field by reflection.
        /// </summary>
        private static ListLevelsData List() => Field<ListLevelsData>(Controller<LevelController>(), "m_ListLevels");

        private static Button Cell(int number) => GameObject.Find("LevelCell " + number).GetComponent<Button>();

        /// <summary>
        /// Null while balls are in flight, since Find returns only active objects.
        /// </summary>
        private static GameObject StartBall => GameObject.Find("Fake Start Ball");

        /// <summary>
        /// Only the active preview balls under Obstacles count as aim dots.
        /// </summary>
        private static Transform[] Dots() => GameObject.Find("Obstacles").transform.Cast<Transform>().Where(t => t.name.StartsWith("PreviewBall") && t.gameObject.activeSelf).ToArray();

        private static int AimDots() => Dots().Length;

        /// <summary>
        /// First throws if no obstacle has that name, so a test fails there when an expected
        /// obstacle is missing.
        /// </summary>
        private static int Obstacle(string name) => Components.MapObstacle.GetArrayObjID().First(id => Components.MapTransform.Get(id).Value.name == name);

        private static int Hp(string name) => Components.MapHitPoint.Get(Obstacle(name)).Value;

        private static bool Broken(string name) => Components.MapIsDisable.Get(Obstacle(name)).Value;

        /// <summary>
        /// The name keeps the spawn row, while this reads the row the obstacle is on now.
        /// </summary>
        private static int Row(string name) => Components.MapObstacle.Get(Obstacle(name)).Row;

        /// <summary>Starts level 1 with the hand hint done; with obstacles, a level made of them takes its place.</summary>
        private GameHost Play(params ObstacleData[] obstacles) => Play(null, obstacles);

        /// <summary>As Play, with the level controller first set up (e.g. with types of the level's own).</summary>
        private GameHost Play(Action<LevelController> setUp, params ObstacleData[] obstacles)
        {
            Pref("Normal_TutorialHandKey", "1");
            GameHost host = StartHost(10);
            setUp?.Invoke(Controller<LevelController>());
            // Without obstacles, level 1 from the resources is played.
            if (obstacles.Length > 0)
            {
                LevelData level = ScriptableObject.CreateInstance<LevelData>();
                level.ObsData = obstacles;
                Controller<LevelController>().CurrentLevel = level;
            }
            // The hand-made level must be set before the play button is clicked.
            Assert.True(host.Click("PlayLevelButton"));
            host.Frames(10);
            return host;
        }

        /// <summary>Runs until the start ball is back (and, unless told, shooting is free again) or the game has ended.</summary>
        private static void EndTurn(GameHost host, bool untilUnlocked = true)
        {
            BallData balls = Field<BallData>(Controller<LevelController>(), "m_BallData");
            // At most 240 waits of 0.25 s, i.e. 60 s of game time; it also stops on an end text or
            // either continue popup.
            for (int i = 0; i < 240 && (StartBall == null || untilUnlocked && balls.IsLockShoot) && TextOf("StateText") == "" && !Shown("ContinuePopupOld") && !Shown("ContinuePopup"); i++)
            {
                host.Wait(0.25f);
            }
        }

        /// <summary>A shot straight up, recalled before any ball lands: the board moves and little is hit.</summary>
        private static void RecallTurn(GameHost host, bool untilUnlocked = true)
        {
            // Aims three units straight above the start ball.
            AimAt(host, StartBall.transform.position + Vector3.up * 3f);
            host.Frames(12);
            // The recall comes 12 frames after the shot, before any ball lands.
            host.Click("BallsBackButton");
            EndTurn(host, untilUnlocked);
        }
    }
}
