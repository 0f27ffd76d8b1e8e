/*
 * Builds every ScriptableObject config, sprite, audio clip and prefab the game's scripts are wired
 * to, all in memory, and keeps them in fields that the other parts of SceneBuilder bind into the
 * scene. BuildAssets is the entry point. It first creates the inactive "Prefabs" holder, because
 * Prefab parents every object under it. It then runs the build steps in an order where later steps
 * read what earlier ones stored: obstacle types use m_SoundData and m_LaserConfig, and the alarm
 * uses m_WarningConfig. Sprites are cached by name, so a name requested twice yields the same
 * Sprite.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DORLAVIA;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>The ScriptableObject assets, placeholder sprites and clips, and the prefabs (under the inactive "Prefabs").</summary>
    internal sealed partial class SceneBuilder
    {
        /// <summary>
        /// Number of ball skins, used to size the unlock flags, the skin sprites, the BallInfo
        /// entries and the shop's skin buttons built in BuildShops.
        /// </summary>
        private const int BallSkins = 6;

        /// <summary>
        /// Filled only by Spr. Because lookups go through this cache, "Ball0" used by the ball, the
        /// preview dot and both pickups is one shared Sprite.
        /// </summary>
        private readonly Dictionary<string, Sprite> m_Sprites = new Dictionary<string, Sprite>();
        /// <summary>
        /// Created at the start of BuildAssets. Prefab reads m_Prefabs.transform, so a Prefab call
        /// before that point would throw a NullReferenceException.
        /// </summary>
        private GameObject m_Prefabs;

        /// <summary>
        /// Config objects created by the Build methods below and kept so the scene-building code
        /// can bind them to its controllers.
        /// </summary>
        private UserData m_UserData;
        private GameProgressData m_GameProgress;
        private ListLevelsData m_ListLevels;
        private ListLevelBalls100 m_Balls100Levels;
        private RewardData m_RewardData;
        private TreasureRewardData m_Treasure;
        private DailyRewardData m_DailyData;
        private LeaderBoardData m_LeaderBoard;
        private BallData m_LevelBall;
        private BallData m_ClassicBall;
        private BallData m_Balls100Ball;
        private BallLinePreviewData m_LevelPreview;
        private BallLinePreviewData m_ClassicPreview;
        private BallLinePreviewData m_Balls100Preview;
        private BallsPrefabData m_BallsPrefab;
        private BallInfos m_BallInfos;
        private GamePlayData m_GamePlay;
        private SkillData m_SkillData;
        private ContinueConfig m_ContinueConfig;
        /// <summary>
        /// A second continue config offering a single option, beside m_ContinueConfig's three.
        /// </summary>
        private ContinueConfig m_ContinueConfigOld;
        private WarningConfig m_WarningConfig;
        private EffectConfig m_EffectConfig;
        private ObsHitEffectConfig m_HitConfig;
        private LaserEffectConfig m_LaserConfig;
        private MoveDownEffectConfig m_MoveDownConfig;
        private TutorialHandConfig m_HandConfig;
        private IapItem[] m_IapItems;
        private IapItem m_RewardVideoItem;
        private NotiConfig m_DailyNoti;
        private NotiConfig m_WeekNoti;
        private SoundClipData m_SoundData;
        private DebugConfig m_DebugConfig;

        /// <summary>
        /// Cloned by the level list that BuildMenu creates (its cellPrefab); m_EditRowPrefab goes
        /// to PanelEditData in BuildTools.
        /// </summary>
        private GameObject m_LevelCellPrefab;
        private GameObject m_EditRowPrefab;

        /// <summary>
        /// Creates all assets in a fixed order and must run before any UI building that reads these
        /// fields, such as m_IapItems in ShopLayout and NoAds.
        /// </summary>
        private void BuildAssets()
        {
            m_Prefabs = new GameObject("Prefabs");
            m_Prefabs.SetActive(false);

            m_UserData = So<UserData>("UserData");
            // One unlock flag per skin; a new bool array starts all false.
            m_UserData.IsUnlockBalls = new bool[BallSkins];
            m_GameProgress = So<GameProgressData>("GameProgressData");
            m_ListLevels = So<ListLevelsData>("ListLevelsData");
            // The level list keeps a reference to the progress object created just above, so the
            // two must be built in this order.
            m_ListLevels.gameProgress = m_GameProgress;
            m_GamePlay = So<GamePlayData>("GamePlayData");
            m_DebugConfig = So<DebugConfig>("DebugConfig");
            m_DebugConfig.isMobileLog = true;

            // BuildConfigs must run before BuildEffects (the alarm reads m_WarningConfig) and
            // before BuildObstacleTypes (bricks read m_SoundData.ballAttack). BuildEffects must
            // run before the obstacle types, whose lasers read m_LaserConfig. Swapping any of
            // these leaves null references or throws.
            BuildBalls();
            BuildRewards();
            BuildConfigs();
            BuildEffects();
            // Two art variants of the same obstacle ids. The suffix is appended to every sprite
            // and prefab name, so the second set yields "Brick2" where the first yields "Brick".
            BuildObstacleTypes("ObsType1", "");
            BuildObstacleTypes("ObsType2", "2");
            BuildListPrefabs();

            m_Balls100Levels = So<ListLevelBalls100>("ListLevelBalls100");
            m_Balls100Levels.allLevels = Resources.LoadAll<LevelData>("Level-100");
            // Loaded last; the shop and remove-ads UI search this array, so it has to be filled
            // before that UI is built.
            m_IapItems = Resources.LoadAll<IapItem>("IapItems");
        }

        /// <summary>
        /// A single ball prefab and a single preview-dot prefab serve all three modes. The three
        /// BallData differ only in name and ball count, and the three preview configs are identical
        /// apart from their names.
        /// </summary>
        private void BuildBalls()
        {
            GameObject ball = Prefab("Ball", typeof(SpriteRenderer));
            ball.GetComponent<SpriteRenderer>().sprite = Spr("Ball0");
            // The sprite is 1 unit across, so a 0.18 scale gives a ball 0.18 units wide, matching
            // the 0.09 Radius set in Ball.
            ball.transform.localScale = new Vector3(0.18f, 0.18f, 1f);
            GameObject dot = Prefab("PreviewBall", typeof(SpriteRenderer));
            dot.GetComponent<SpriteRenderer>().sprite = Spr("Ball0");
            dot.transform.localScale = new Vector3(0.1f, 0.1f, 1f);

            m_BallsPrefab = So<BallsPrefabData>("BallsPrefabData");
            m_BallsPrefab.ballPrefab = ball;
            m_BallsPrefab.ballPreviewPrefab = dot;
            m_BallsPrefab.ballSprites = new Sprite[BallSkins];
            m_BallsPrefab.currentSprite = Spr("Ball0");
            m_BallInfos = So<BallInfos>("BallInfos");
            m_BallInfos.BallInfo = new BallInfo[BallSkins];
            // Skin i costs i * 200 rubies, so skin 0 is 0 and skin 5 is 1000. Speed, size and
            // count are 5 for every skin.
            for (int i = 0; i < BallSkins; i++)
            {
                m_BallsPrefab.ballSprites[i] = Spr("Ball" + i);
                m_BallInfos.BallInfo[i] = new BallInfo { Speed = 5, Size = 5, BallCount = 5, Skill = "-", Price = i * 200, Sprite = Spr("Ball" + i) };
            }

            // Balls bounce off walls, obstacles and the stop line; the preview dots off walls and obstacles.
            int ballMask = (1 << LayerWall) | (1 << LayerObstacle) | (1 << LayerStopBall);
            // Ball counts per mode: 20 in level mode, 1 in classic, 100 in the 100-ball mode.
            m_LevelBall = Ball("BallDataLevel", ball, ballMask, 20);
            m_ClassicBall = Ball("BallDataClassic", ball, ballMask, 1);
            m_Balls100Ball = Ball("BallData100", ball, ballMask, 100);
            m_LevelPreview = Preview("BallLinePreviewLevel", dot);
            m_ClassicPreview = Preview("BallLinePreviewClassic", dot);
            m_Balls100Preview = Preview("BallLinePreview100", dot);
        }

        /// <summary>
        /// Wraps a new BallData with the shared physics values (speed 15, sideways speed 30, radius
        /// 0.09, 60 fixed updates) around the given prefab, mask and count.
        /// </summary>
        private BallData Ball(string name, GameObject prefab, int mask, int count)
        {
            BallData data = So<BallData>(name);
            data.Prefab = prefab;
            data.CollideLayer = mask;
            data.NumberBalls = count;
            data.Speed = 15f;
            data.SpeedX = 30f;
            data.Radius = 0.09f;
            data.TickDist2Balls = 4;
            data.FixedUpdateRate = 60;
            return data;
        }

        /// <summary>
        /// Preview dots get two masks, walls only and walls plus obstacles, with IsCollideAll on.
        /// The line shows 20 dots spaced 0.3 apart and 5 dots after a reflection.
        /// </summary>
        private BallLinePreviewData Preview(string name, GameObject prefab)
        {
            BallLinePreviewData data = So<BallLinePreviewData>(name);
            data.Prefab = prefab;
            data.IsCollideAll = true;
            data.CollideLayerWall = 1 << LayerWall;
            data.CollideLayerAll = (1 << LayerWall) | (1 << LayerObstacle);
            data.NumberBalls = 20;
            data.AngleMin = 10f;
            data.Distance2Balls = 0.3f;
            data.BallsAfterReflect = 5;
            return data;
        }

        private void BuildRewards()
        {
            m_RewardData = So<RewardData>("RewardData");
            m_RewardData.MaxScore = 100;
            // The ratios 40, 20, 20 and 20 sum to 100; the treasure's 50, 25 and 25 below also sum
            // to 100.
            m_RewardData.Rewards = new[]
            {
                Chance(RewardType.Ruby, 50, 40f), Chance(RewardType.Lightning, 1, 20f), Chance(RewardType.AddBall, 1, 20f), Chance(RewardType.Undo, 1, 20f),
            };
            m_Treasure = So<TreasureRewardData>("TreasureRewardData");
            m_Treasure.Rewards = new[] { Chance(RewardType.Ruby, 30, 50f), Chance(RewardType.Lightning, 1, 25f), Chance(RewardType.AddBall, 1, 25f) };

            m_DailyData = So<DailyRewardData>("DailyRewardData");
            m_DailyData.DailySets = new DailySet[2];
            // Two sets of seven daily rewards, where the set index s raises every ruby amount by
            // 20.
            for (int s = 0; s < 2; s++)
            {
                Reward[] days = new Reward[7];
                for (int d = 0; d < 7; d++)
                {
                    // Days cycle by d % 3: 0 gives Ruby, 1 Lightning, 2 AddBall. Day index 6 is
                    // always Ruby.
                    RewardType type = d % 3 == 1 ? RewardType.Lightning : d % 3 == 2 ? RewardType.AddBall : RewardType.Ruby;
                    // Ruby days pay 20 * (d + 1 + s) and other days pay 1. Set 0 pays 20, 80 and
                    // 140 rubies on days 0, 3 and 6; set 1 pays 40, 100 and 160.
                    days[d] = new Reward { type = d == 6 ? RewardType.Ruby : type, Amount = type == RewardType.Ruby || d == 6 ? 20 * (d + 1 + s) : 1 };
                }
                m_DailyData.DailySets[s] = new DailySet { Rewards = days };
            }

            // The watch-a-video item. The free-rubies row of both shop lists is bound to this
            // single instance.
            m_RewardVideoItem = So<IapItem>("RewardVideo");
            m_RewardVideoItem.Id = "reward_video";
            m_RewardVideoItem.Name = "Free rubies";
            m_RewardVideoItem.Ruby = 20;

            m_LeaderBoard = So<LeaderBoardData>("LeaderBoardData");
            m_LeaderBoard.balls100Score = "lb_balls100_score";
            m_LeaderBoard.levelBest = "lb_level_best";
            m_LeaderBoard.levelStar = "lb_level_star";
            m_LeaderBoard.classicTurn = "lb_classic_turn";
            // Three flag sprites for normal entries; the special list is an empty array, not null.
            m_LeaderBoard.flagNormal = new[] { Spr("us"), Spr("gb"), Spr("vn") };
            m_LeaderBoard.flagSpecial = new Sprite[0];
            // The leaderboard row prefab. Its four texts and flag image are created as children
            // and bound to LBUserUI by field name.
            GameObject row = Prefab("LBUserRow", typeof(RectTransform));
            LBUserUI rowUi = row.AddComponent<LBUserUI>();
            Set(rowUi, "m_Rank", Txt("Rank", row));
            Set(rowUi, "m_Name", Txt("Name", row));
            Set(rowUi, "m_Score", Txt("Score", row));
            Set(rowUi, "m_SubScore", Txt("SubScore", row));
            Set(rowUi, "m_Flag", Img("Flag", row));
            m_LeaderBoard.prefabUserUI = rowUi;

            // Delays are in minutes: 24 * 60 = 1440 for one day, 7 * 24 * 60 = 10080 for one week.
            m_DailyNoti = Noti("DailyNoti", "Your daily reward is waiting!", 24 * 60);
            m_WeekNoti = Noti("OneWeekNoti", "The bricks miss you. Come back and play!", 7 * 24 * 60);
        }

        private static RewardWithRatio Chance(RewardType type, int amount, float ratio) => new RewardWithRatio { type = type, Amount = amount, Ratio = ratio };

        /// <summary>
        /// A time-delay notification with one message. TimeStatic is filled with 19:00 as well,
        /// though the schedule type chosen is TimeDelay.
        /// </summary>
        private NotiConfig Noti(string name, string message, int minutes)
        {
            NotiConfig noti = So<NotiConfig>(name);
            noti.Title = "Brick Breaker";
            noti.Msgs = new[] { message };
            noti.Type = ScheduleType.TimeDelay;
            noti.TimeDelay = minutes;
            noti.TimeStatic = new TimeSimple { hour = 19, min = 0 };
            return noti;
        }

        private void BuildConfigs()
        {
            m_SkillData = So<SkillData>("SkillData");
            m_SkillData.LightningHpPercent = 0.5f;
            m_SkillData.AddBallsNumber = 10;
            m_SkillData.AddBallsPercent = 0.5f;

            m_ContinueConfig = So<ContinueConfig>("ContinueConfig");
            m_ContinueConfig.TimeWait = 10f;
            // Three offers priced 50, 100 and 200. Both configs wait 10 seconds.
            m_ContinueConfig.Contents = new[]
            {
                new ContinueContent { Title = "Continue?", Content = "Clear the two bottom rows", Price = 50 },
                new ContinueContent { Title = "Continue?", Content = "Clear the bottom rows and strike lightning", Price = 100 },
                new ContinueContent { Title = "Continue?", Content = "Clear the bottom rows and get extra balls", Price = 200 },
            };
            m_ContinueConfigOld = So<ContinueConfig>("ContinueConfigOld");
            m_ContinueConfigOld.TimeWait = 10f;
            m_ContinueConfigOld.Contents = new[] { new ContinueContent { Title = "Continue?", Content = "Clear the three bottom rows", Price = 50 } };

            m_WarningConfig = So<WarningConfig>("WarningConfig");
            m_WarningConfig.WarningColor = new Color(1f, 0.2f, 0.2f, 1f);
            m_WarningConfig.BGColor = new Color(1f, 0f, 0f, 0.4f);
            m_WarningConfig.TimeWave = 0.1f;

            m_HitConfig = So<ObsHitEffectConfig>("ObsHitEffectConfig");
            m_HitConfig.DesScale = 1.2f;
            m_HitConfig.Time = 0.1f;
            m_HitConfig.FadeShadow = 0.5f;
            m_MoveDownConfig = So<MoveDownEffectConfig>("MoveDownEffectConfig");
            m_MoveDownConfig.Time = 0.25f;
            m_MoveDownConfig.EaseType = Ease.OutQuad;
            m_MoveDownConfig.TimeWaitDown = 0.1f;

            // A linear curve from (0, 0) to (1, 1). The same instance is shared by the hand's
            // scale and move animations.
            AnimationCurve line = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
            m_HandConfig = So<TutorialHandConfig>("TutorialHandConfig");
            m_HandConfig.scale1 = Vector3.one;
            m_HandConfig.scale2 = Vector3.one * 0.8f;
            m_HandConfig.scaleTime = 0.3f;
            m_HandConfig.x1 = -1f;
            m_HandConfig.x2 = 1f;
            m_HandConfig.moveTime = 1f;
            m_HandConfig.strTouchHold = "Touch and hold to aim";
            m_HandConfig.strReleaseShoot = "Release to shoot";
            m_HandConfig.scaleAnimCurve = line;
            m_HandConfig.moveAnimCurve = line;
            m_HandConfig.scaleBig = Vector3.one * 1.2f;
            m_HandConfig.scaleToBigTime = 0.3f;
            m_HandConfig.moveHandTime = 1f;

            m_SoundData = So<SoundClipData>("SoundClipData");
            // Reflection fills every public field of type AudioClip with a clip named after the
            // field: 4410 samples, one channel, 22050 Hz, so 0.2 s each.
            foreach (var field in typeof(SoundClipData).GetFields())
            {
                if (field.FieldType == typeof(AudioClip))
                {
                    field.SetValue(m_SoundData, AudioClip.Create(field.Name, 4410, 1, 22050, false));
                }
            }
            // This must follow the loop, because it copies the clips the loop just assigned;
            // before the loop these fields would still be null.
            m_SoundData.limitCountSounds = new[] { m_SoundData.ballAttack, m_SoundData.addBall, m_SoundData.laser };
            m_SoundData.overlapseBallAttack = 0.1f;
            m_SoundData.overlapseAddBall = 0.1f;
            m_SoundData.overlapseLaser = 0.1f;
        }

        /// <summary>
        /// Particle prefabs for each effect slot. Only the one-shot effects carry
        /// ParticleAutoDestroy. ExploseH and ExploseV get 2 child systems and ExploseHV gets 3.
        /// </summary>
        private void BuildEffects()
        {
            EffectConfig fx = m_EffectConfig = So<EffectConfig>("EffectConfig");
            fx.ExploseH = Particles("ExploseH", 2);
            fx.ExploseV = Particles("ExploseV", 2);
            fx.ExploseHV = Particles("ExploseHV", 3);
            fx.ExploseA = Particles("ExploseA");
            fx.ExploseIdleA = Particles("ExploseIdleA");
            fx.ExploseIdleH = Particles("ExploseIdleH");
            fx.ExploseIdleV = Particles("ExploseIdleV");
            fx.ExploseIdleHV = Particles("ExploseIdleHV");
            fx.BrickBreak = Particles("BrickBreak", 0, true);
            fx.LaserBreak = Particles("LaserBreak", 0, true);
            fx.CDBreak = Particles("CDBreak", 0, true);
            fx.SpeedUp = Particles("SpeedUp", 0, true);
            fx.LineDown = Particles("LineDown", 0, true);
            fx.BonusExploseFx = Particles("BonusExploseFx", 0, true);
            fx.SkillAddBall = Particles("SkillAddBall");
            fx.SkillLighting = Particles("SkillLighting");
            fx.SkillUndoShot = Particles("SkillUndoShot");
            fx.StartFx = Particles("StartFx");
            fx.BlackHole = Particles("BlackHoleFx");
            fx.WhiteHole = Particles("WhiteHoleFx");
            fx.ScoreFxPrefab = Prefab("ScoreFx", typeof(TextMesh));
            fx.ScoreFxCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
            fx.ScoreFxTime = 0.5f;
            fx.ScoreYPosDes = 0.5f;
            // Reuses the score curve instance rather than creating a new one.
            fx.StarClearCurve = fx.ScoreFxCurve;
            fx.StarClearTime = 0.3f;

            // The alarm: child 0 holds the triangles, child 1 the background (WarningEffect).
            GameObject alarm = Prefab("WarningAlert", typeof(RectTransform));
            GameObject triangles = Ui("Triangles", alarm);
            for (int i = 0; i < 4; i++)
            {
                Ui("Triangle" + i, triangles).AddComponent<RawImage>();
            }
            Ui("Background", alarm).AddComponent<RawImage>();
            // The alarm's config is the m_WarningConfig built in BuildConfigs, which is why that
            // step runs first.
            Set(alarm.AddComponent<AlarmEffect>(), "m_Config", m_WarningConfig);
            fx.WarningAlert = alarm;

            m_LaserConfig = So<LaserEffectConfig>("LaserEffectConfig");
            m_LaserConfig.Time = 0.3f;
            m_LaserConfig.LaserV = Particles("LaserBeamV");
            // Beams are sized by transform scale: the vertical one is 0.1 wide by 7 tall, the
            // horizontal one 6 wide by 0.1 tall.
            m_LaserConfig.LaserV.transform.localScale = new Vector3(0.1f, 7f, 1f);
            m_LaserConfig.LaserH = Particles("LaserBeamH");
            m_LaserConfig.LaserH.transform.localScale = new Vector3(6f, 0.1f, 1f);
        }

        /// <summary>A particle prefab with the given number of children; self-removing ones carry ParticleAutoDestroy.</summary>
        private GameObject Particles(string name, int children = 0, bool autoDestroy = false)
        {
            GameObject go = Prefab(name, typeof(ParticleSystem));
            // MainModule is a struct, but its setters write straight through to the particle
            // system, so setting duration here needs no reassignment.
            ParticleSystem.MainModule main = go.GetComponent<ParticleSystem>().main;
            main.duration = 0.5f;
            for (int i = 0; i < children; i++)
            {
                Node("Part" + i, go.transform).AddComponent<ParticleSystem>();
            }
            if (autoDestroy)
            {
                go.AddComponent<ParticleAutoDestroy>();
            }
            return go;
        }

        /// <summary>
        /// One art variant of the obstacle types, registered under ObstacleType-2/{set}/: every id Classic spawns
        /// (0, 10-13, 100-102, 400, 500) and the levels use (also 200-203 explosives, 800/801 holes of the 100 mode).
        /// </summary>
        private void BuildObstacleTypes(string set, string art)
        {
            // Twelve hit-point sprites per art set, named BrickHp{art}_{i}: BrickHp_0 to
            // BrickHp_11 in the first set, BrickHp2_0 to BrickHp2_11 in the second.
            SpriteHitPointData hpSprites = So<SpriteHitPointData>("SpriteHp" + art);
            hpSprites.sprites = new Sprite[12];
            for (int i = 0; i < hpSprites.sprites.Length; i++)
            {
                hpSprites.sprites[i] = Spr("BrickHp" + art + "_" + i);
            }
            GameObject hpText = Prefab("HpText" + art, typeof(RectTransform), typeof(Text), typeof(CanvasGroup));
            ((RectTransform)hpText.transform).sizeDelta = new Vector2(60f, 40f);

            // Creates a 1 x 1 type with every part object allocated, so no part is null. It then
            // lets parts switch on the pieces this type uses, and registers the type only after
            // that, under a path such as "ObstacleType-2/ObsType1/Brick".
            void Type(int id, string name, Action<ObstacleTypeData> parts)
            {
                ObstacleTypeData type = So<ObstacleTypeData>(name);
                type.Id = id;
                type.Width = 1;
                type.Height = 1;
                // The prefab name carries the art suffix, so the second set's brick prefab and
                // sprite are "Brick2" and its shadow sprite is "Brick2Shadow".
                type.Prefab = ObstaclePrefab(name + art);
                type.AddBall = new AddBallData();
                type.ChangeDirect = new ChangeDirectData();
                type.Explose = new ExploseData();
                type.HitPoint = new HitPointData();
                type.Laser = new LaserData();
                type.Rotate = new RotateData();
                type.Shadow = new ShadowData();
                type.StaticObstacle = new StaticObstacleData();
                type.Hole = new HoleData();
                type.Sound = new SoundData();
                parts(type);
                Resources.Register("ObstacleType-2/" + set + "/" + name, type);
            }
            void Brick(ObstacleTypeData t)
            {
                // Replaces HitPoint and Sound with filled objects. For Shadow, it only turns
                // IsContain on in the object Type already created.
                t.HitPoint = new HitPointData { IsContain = true, HpPrefab = hpText, SpriteHp = hpSprites };
                t.Shadow.IsContain = true;
                t.Sound = new SoundData { IsContain = true, Audio = m_SoundData.ballAttack };
            }
            // Id is assigned in Type before parts runs, so the particle names can include it:
            // "BombLine200" in the first set and "BombLine2200" in the second.
            void Bomb(ObstacleTypeData t, LaserType type)
            {
                Brick(t);
                t.Explose = new ExploseData { IsContain = true, PrefabLine = Particles("BombLine" + art + t.Id), PrefabArea = Particles("BombArea" + art + t.Id), Type = type };
            }

            Type(0, "Brick", Brick);
            Type(10, "BrickA", Brick);
            Type(11, "BrickB", Brick);
            Type(12, "BrickC", Brick);
            Type(13, "BrickD", Brick);
            Type(100, "LaserV", t => t.Laser = new LaserData { IsContain = true, LaserPrefab = m_LaserConfig.LaserV, Type = LaserType.Vertical });
            Type(101, "LaserH", t => t.Laser = new LaserData { IsContain = true, LaserPrefab = m_LaserConfig.LaserH, Type = LaserType.Horizontal });
            // The both-directions laser reuses the vertical beam prefab.
            Type(102, "LaserVH", t => t.Laser = new LaserData { IsContain = true, LaserPrefab = m_LaserConfig.LaserV, Type = LaserType.Both });
            Type(200, "BombV", t => Bomb(t, LaserType.Vertical));
            Type(201, "BombH", t => Bomb(t, LaserType.Horizontal));
            Type(202, "BombVH", t => Bomb(t, LaserType.Both));
            Type(203, "BombA", t => Bomb(t, LaserType.Around));
            // One pickup prefab per art set, sized like the ball (0.18 units).
            GameObject pickup = Prefab("AddBallPickup" + art, typeof(SpriteRenderer));
            pickup.GetComponent<SpriteRenderer>().sprite = Spr("Ball0");
            pickup.transform.localScale = new Vector3(0.18f, 0.18f, 1f);
            Type(400, "AddBall", t => t.AddBall = new AddBallData { IsContain = true, BallPrefab = pickup });
            // Direction obstacles carry an angle range of 45 to 135 degrees.
            Type(500, "Direction", t => t.ChangeDirect = new ChangeDirectData { IsContain = true, AngleMin = 45f, AngleMax = 135f });
            Type(800, "BlackHole", t => t.Hole = new HoleData { IsContain = true, IsBlackHole = true });
            Type(801, "WhiteHole", t => t.Hole = new HoleData { IsContain = true, IsBlackHole = false });
        }

        /// <summary>
        /// An obstacle: sprite and box collider on the root (1 x 1 unit, scaled to its cells), child 0 the anchor of
        /// the hit-point label, child 1 the shadow.
        /// </summary>
        private GameObject ObstaclePrefab(string name)
        {
            GameObject go = Prefab(name, typeof(SpriteRenderer), typeof(BoxCollider2D));
            // Put on the obstacle layer, which is part of both the ball mask and the preview's
            // full mask, so balls and preview dots hit it.
            go.layer = LayerObstacle;
            go.GetComponent<SpriteRenderer>().sprite = Spr(name);
            Node("HpAnchor", go.transform);
            Node("Shadow", go.transform).AddComponent<SpriteRenderer>().sprite = Spr(name + "Shadow");
            return go;
        }

        /// <summary>The level-select cell the level list clones, and the ball-edit row of the edit panel.</summary>
        private void BuildListPrefabs()
        {
            // Reads m_ListLevels, so this step must come after that object is created in
            // BuildAssets.
            GameObject cell = m_LevelCellPrefab = Prefab("LevelCell", typeof(RectTransform));
            Image cellImage = cell.AddComponent<Image>();
            LevelCellButton cellButton = cell.AddComponent<LevelCellButton>();
            cellButton.button = cell.AddComponent<Button>();
            cellButton.cellImg = cellImage;
            cellButton.text = Txt("Number", cell);
            cellButton.listLevels = m_ListLevels;
            cellButton.LockObj = Ui("Lock", cell);
            cellButton.UnlockObj = Ui("Unlock", cell);
            // The three stars sit under UnlockObj, so they show or hide with it.
            cellButton.Stars = new[] { Img("Star0", cellButton.UnlockObj), Img("Star1", cellButton.UnlockObj), Img("Star2", cellButton.UnlockObj) };
            cellButton.HighLight = Img("HighLight", cell);
            cellButton.HighLight.gameObject.SetActive(false);
            cellButton.LockSpr = Spr("CellLock");
            cellButton.UnlockSpr = Spr("CellUnlock");
            cellButton.StarLock = Spr("StarLock");
            cellButton.StarUnlock = Spr("StarUnlock");
            cellButton.ColorLock = new Color(0.5f, 0.5f, 0.5f, 1f);
            cellButton.ColorUnlock = Color.white;

            m_EditRowPrefab = Prefab("EditRow", typeof(RectTransform), typeof(Text));
            // An edit row has a Text on its root and an InputField child.
            Ui("Input", m_EditRowPrefab).AddComponent<InputField>();
        }

        // ---- helpers ----

        private static T So<T>(string name) where T : ScriptableObject
        {
            // Creates an in-memory instance only and sets its name, which the other code uses to
            // tell configs of the same type apart.
            T so = ScriptableObject.CreateInstance<T>();
            so.name = name;
            return so;
        }

        /// <summary>A blank sprite of 1 x 1 unit (100 pixels at 100 per unit), one per name.</summary>
        private Sprite Spr(string name)
        {
            // The first request for a name creates and caches the sprite; later requests return
            // the same instance.
            if (!m_Sprites.TryGetValue(name, out Sprite sprite))
            {
                // The rect covers the whole 100 x 100 texture, the pivot is the centre, and at 100
                // pixels per unit the sprite spans 1 x 1 unit.
                sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f), 100f);
                sprite.name = name;
                m_Sprites[name] = sprite;
            }
            return sprite;
        }

        /// <summary>A prefab: active itself, under the inactive holder, so it never runs but its copies do.</summary>
        private GameObject Prefab(string name, params Type[] components)
        {
            GameObject go = new GameObject(name, components);
            // Passing false keeps the local transform as created instead of adjusting it to the
            // holder.
            go.transform.SetParent(m_Prefabs.transform, false);
            return go;
        }
    }
}
