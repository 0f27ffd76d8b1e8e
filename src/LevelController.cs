/*
 * Builds each level's obstacle grid inside a play-area collider, registers every obstacle in the
 * shared component maps and moves the grid down one row per turn. BehaviourStart must run first:
 * it computes m_GridSize and m_ZeroPoint, and GetObstaclePosition uses both for every placement.
 * Events drive the rest. TEST_START_NEW spawns a level or a tutorial shot. TEST_NEXT_TURN retires
 * used one-shot obstacles, checks for a win and then moves rows down, once or through a coroutine.
 * CONTINUE_AFTER_LOSE re-places obstacles and blasts the bottom rows. Obstacle types are loaded
 * lazily from Resources according to an A/B test value. Components.LevelTable, m_MinRow and
 * m_MaxRow are the state that spawning, turn handling and line-down share.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DORLAVIA
{
    /// <summary>
    /// Takes its setup call and per-frame calls through IEventBehaviour and receives game events
    /// through IEventListener.OnEventRaise, so all control enters through the event controller
    /// passed to BehaviourStart.
    /// </summary>
    public class LevelController : MonoBehaviour, IEventBehaviour, IEventListener
    {
        [SerializeField] private Camera m_Camera;
        [SerializeField] private Transform m_ParentObj;
        [SerializeField] private Transform m_ParentHP;
        /// <summary>
        /// Grid height in cells. It sets the vertical cell size, and rows at or above m_TotalRow -
        /// 1 count as outside the visible grid.
        /// </summary>
        [SerializeField] private int m_TotalRow;
        /// <summary>
        /// Grid width in cells. It sets the horizontal cell size and the column count of each
        /// LevelTableComponent.
        /// </summary>
        [SerializeField] private int m_TotalColumn;
        /// <summary>
        /// Gap between neighbouring cells in cell units: 0.1 makes each gap a tenth of a cell.
        /// </summary>
        [SerializeField] private float m_Space;
        /// <summary>
        /// Margin on each side of the grid in cell units. It is counted twice when the total width
        /// and height are worked out.
        /// </summary>
        [SerializeField] private float m_SpaceAtBorder;
        [SerializeField] private BoxCollider2D m_PlayArea;
        /// <summary>
        /// When true, the play area is resized to the camera's visible width before the grid is
        /// measured. When false, the anchors only refresh.
        /// </summary>
        [SerializeField] private bool m_IsScaleFitScreenWidth;
        [SerializeField] private AnchorByPlayArea[] m_AnchorsPlayArea;
        [SerializeField] private ListLevelsData m_ListLevels;
        [SerializeField] private BallData m_BallData;

        [SerializeField]
        private GamePlayData m_GamePlayData;

        /// <summary>
        /// Level handed to SpawnLevel on TEST_START_NEW. When it is null, the level list's current
        /// entry is used instead.
        /// </summary>
        public LevelData CurrentLevel;

        private LevelData m_LevelData;
        /// <summary>
        /// When false, obstacles in the outside rows are made inactive and their HP text is hidden.
        /// </summary>
        private bool m_IsShowOutsideObstacle;

        /// <summary>
        /// Spawn data for each obstacle, keyed by the GameObject instance ID, which also keys every
        /// component map. UpdateObstacle reads it back.
        /// </summary>
        private Dictionary<int, ObstacleData> m_DictData = new Dictionary<int, ObstacleData>();
        /// <summary>
        /// Obstacle types keyed by ObstacleTypeData.Id. When two assets share an Id, the one loaded
        /// later replaces the earlier one.
        /// </summary>
        private Dictionary<int, ObstacleTypeData> m_ObstacleTypes = new Dictionary<int, ObstacleTypeData>();

        /// <summary>
        /// World size of one cell, computed separately for x and y, so cells need not be square.
        /// </summary>
        private Vector2 m_GridSize;

        private EventController m_EventController;

        private List<int> listPosStaticObs;

        [Header("Config Effect")]
        [SerializeField] private ObsHitEffectConfig m_HitEffectConfig;
        [SerializeField] private LaserEffectConfig m_LaserEffectConfig;
        [SerializeField] private MoveDownEffectConfig m_MoveDownEffect;

        [Header ("Continue effect")]
        [SerializeField] private GameObject m_ContinueEffect;

        /// <summary>
        /// One particle system per child of m_ContinueEffect. SpawnLevel puts effect i on row i,
        /// column 0, so each effect marks one bottom row cleared by a continue.
        /// </summary>
        private ParticleSystem[] m_ContinueEffects;

        /// <summary>
        /// Top occupied row: the highest row reached by any obstacle's top edge. It drops by one
        /// with each move down and is sent out with UPDATE_LINEDOWN.
        /// </summary>
        private int m_MaxRow;
        /// <summary>
        /// Lowest row holding a live hit-point obstacle after a turn. A value above 9 starts the
        /// multi-line-down coroutine.
        /// </summary>
        private int m_MinRow;
        /// <summary>
        /// -1 means the A/B test value has not been read yet. ReloadData reads it once and keeps
        /// it.
        /// </summary>
        private int m_ABTestArt = -1;

        private bool m_IsLineDown = false;
        /// <summary>
        /// Origin of the grid. Its x is the play area's centre x, and its y is the bottom edge plus
        /// half a cell, so row 0 centres sit half a cell above the bottom.
        /// </summary>
        private Vector3 m_ZeroPoint;

        /// <summary>
        /// Latest position received through UPDATE_NEXT_POS. At turn end it is handed to add-ball
        /// obstacles that were activated.
        /// </summary>
        private Vector3 m_NextStartPos;

        /// <summary>
        /// Non-null only while IE_LineDown runs, so StopLineDown can tell whether there is a
        /// coroutine to stop.
        /// </summary>
        private Coroutine m_LineDownCoroutine;

        /// <summary>
        /// Tutorial layout. Entry 0 of its ObsData is the first tutorial shot and entry 1 the
        /// second.
        /// </summary>
        private LevelData m_TutorialLevelData;

        // Message Handle
        #region Message Handle

        public void OnEventRaise(GameEvent gameEvent, object sender, params object[] param)
        {
            // Each case reads param only where noted. A missing or wrongly typed parameter throws
            // on the cast.
            switch (gameEvent)
            {
                case GameEvent.TEST_START_NEW:
                    {
                        // Clearing first removes the previous board and stops any running
                        // line-down before anything new is spawned.
                        ClearOldObstacle();
                        Components.GameMode = Mode.Level;
                        Systems.HitPoint.GameMode = Mode.Level;
                        // In the tutorial only the first tutorial obstacle is spawned, and
                        // LOG_PLAY is raised only for real levels.
                        if (Systems.Tutorial.IsRunTutorial())
                        {
                            Systems.Tutorial.StartPlayFirstShoot();
                            SpawnTutorialShoot(1);
                        }
                        else
                        {
                            SpawnLevel(CurrentLevel);
                            m_EventController.RaiseEvent(GameEvent.LOG_PLAY, Mode.Level, m_ListLevels.currentIndex);
                        }
                        break;
                    }


                case GameEvent.TEST_NEXT_TURN:
                    {
                        // check first aimming
                        if (Systems.Tutorial.IsFirstAimShoot())
                        {
                            // After the first tutorial shot the board is rebuilt with the second
                            // tutorial obstacle. The return skips normal end-of-turn handling.
                            ClearOldObstacle();
                            Systems.Tutorial.StartPlaySecondShoot();
                            Systems.Tutorial.ShowTutSkillLightning();
                            SpawnTutorialShoot(2);
                            return;
                        }

                        if (Systems.Tutorial.IsSecondAimShoot())
                        {
                            // After the second shot the tutorial ends, and TEST_START_NEW
                            // re-enters this handler, which now takes the real-level branch.
                            Systems.Tutorial.EndTutorial();
                            m_EventController.RaiseEvent(GameEvent.LOG_TUT_DONE, this);
                            m_EventController.RaiseEvent(GameEvent.TEST_START_NEW, this);
                            return;
                        }
                        // Must run before the win check and the move: it disables activated
                        // one-shot obstacles and recomputes m_MinRow, which both steps read.
                        UpdateObstacleEndTurn();
                        // When no hit-point obstacle remains, the board is cleared and the win is
                        // raised before any row moves.
                        if (Systems.HitPoint.GetCountObstacleRemain() == 0)
                        {
                            ClearOldObstacle();
                            m_EventController.RaiseEvent(GameEvent.TEST_WIN, this);
                            return;
                        }
                        // A far-off lowest row triggers repeated moves. With m_MinRow 12, the
                        // coroutine moves four times (12→11→10→9→8) and stops at 8. Otherwise
                        // exactly one row moves.
                        if (m_MinRow > 9)
                        {
                            m_LineDownCoroutine = StartCoroutine(IE_LineDown());
                        }
                        else
                        {
                            MoveAllObstacleDown();
                        }
                        break;
                    }

                case GameEvent.CONTINUE_AFTER_LOSE:
                    {
                        // The A/B value is read on each continue. 0 selects the fixed three-row
                        // clear, and any other value selects the clear that depends on the
                        // continue count.
                        int abTestIndex = ServicesManager.ABTest().GetValue("ABTestContinue");
                        // Snaps every live obstacle to the cell its component row names before the
                        // bottom rows are blasted. A losing move updates rows without moving
                        // transforms.
                        ResetObsPosAfterClickContinue();
                       
                        if (abTestIndex == 0)
                        {
                            ContinueAfterLoseOld();
                        }
                        else
                        {
                            // param[0] must be a boxed int holding the continue count.
                            ContinueAfterLose((int)param[0]);
                        }

                        break;
                    }

                case GameEvent.CLICK_MENU:
                    {
                        ClearOldObstacle();
                        break;
                    }

                case GameEvent.CLICK_NEXT_LEVEL:
                    {
                        m_ListLevels.SetPlayNext();
                        break;
                    }

                // IE_LineDown raises this event itself, and this handler does nothing with it.
                case GameEvent.MULTI_LINE_DOWN:
                    {

                        break;
                    }
                case GameEvent.UPDATE_NEXT_POS:
                    {
                        // param[0] must be a boxed Vector3.
                        m_NextStartPos = (Vector3)param[0];
                        break;
                    }
               
            }
        }

        #endregion

        #region Behaviour

        public void BehaviourStart(EventController eventController)
        {
            // Stored first because every later event raise goes through it.
            m_EventController = eventController;

            // The play area is sized or re-anchored before its size is read below, so the grid
            // matches the final area.
            if (m_IsScaleFitScreenWidth)
            {
                ScalePlayAreaFitScreenWidth();
            }
            else
            {
                for (int i = 0; i < m_AnchorsPlayArea.Length; i++)
                {
                    m_AnchorsPlayArea[i].UpdatePlayArea();
                }
            }

            // Setup Effect
            var hitEffectGroup = (HitEffectGroup)Groups.ObstacleHitEffect;
            // Each effect group gets its tuning from this controller's serialized configs.
            hitEffectGroup.SetConfig(m_HitEffectConfig);

            var laserEffectGroup = (LaserEffectGroup)Groups.LaserEffect;
            laserEffectGroup.SetConfig(m_LaserEffectConfig);
            var exploseGroup = (ExploseEffectGroup)Groups.ExploseEffect;
            // The explosion group is configured with the laser config as well.
            exploseGroup.SetConfig(m_LaserEffectConfig);


            listPosStaticObs = new List<int>();

            // Restarts the level list at index 0 and gives it the event controller to raise its
            // own events.
            m_ListLevels.currentIndex = 0;
            m_ListLevels.eventControl = eventController;

            float w = m_PlayArea.size.x;
            float h = m_PlayArea.size.y;

            // Total height in cell units. With 10 rows, space 0.1 and border 0.5, it is 10 + 9 ×
            // 0.1 + 1 = 11.9, so a play area 11.9 high gives cells 1 unit high.
            float totalHeight = m_TotalRow + (m_TotalRow - 1) * m_Space + m_SpaceAtBorder*2;
            float totalWidth = m_TotalColumn + (m_TotalColumn - 1) * m_Space + m_SpaceAtBorder*2;

            m_GridSize = new Vector2(w / totalWidth, h / totalHeight);

            // Centre of the play area in world space, including the collider offset.
            m_ZeroPoint = m_PlayArea.transform.position + (Vector3)m_PlayArea.offset;
            m_ZeroPoint.y -= m_PlayArea.size.y * 0.5f;
            // Continuing the example, a play area centred at y 0 gives -5.95 + 0.5 = -5.45 as the
            // centre of row 0.
            m_ZeroPoint.y += m_GridSize.y * 0.5f;

            // Each child is expected to carry a ParticleSystem. All of them stay hidden until a
            // continue plays them.
            int numbContinueEffect = m_ContinueEffect.transform.childCount;
            m_ContinueEffects = new ParticleSystem[numbContinueEffect];
            for (int i = 0; i < numbContinueEffect; i++)
            {
                m_ContinueEffects[i] = m_ContinueEffect.transform.GetChild(i).GetComponent<ParticleSystem>();
                m_ContinueEffects[i].gameObject.SetActive(false);
            }

            // Loaded by Resources path. If nothing loads, SpawnTutorialShoot returns without
            // spawning.
            m_TutorialLevelData = Resources.Load<LevelData>("Level-Tutorial-2");
        }

        public void BehaviourUpdate()
        { }

        public void BehaviourFixedUpdate(float deltaTime)
        { }

        #endregion

        private void ReloadData()
        {
            // The A/B test service is queried only on the first load. Later reloads reuse the
            // cached value.
            if (m_ABTestArt < 0)
            {
                m_ABTestArt = ServicesManager.ABTest().GetValue("ABTestArt");
            }
            ObstacleTypeData[] obstacleArrays;
            // Value 0 loads the first art set. Every other value loads the second.
            if (m_ABTestArt == 0)
            {
                Debug.Log("Load obstype 1");
                obstacleArrays = Resources.LoadAll<ObstacleTypeData>("ObstacleType-2/ObsType1");
            }
            else
            {
                Debug.Log("Load obstype 2");
                obstacleArrays = Resources.LoadAll<ObstacleTypeData>("ObstacleType-2/ObsType2");
            }
            
            // Cleared before filling, so the map holds only the set just loaded.
            m_ObstacleTypes.Clear();
            for (int i = 0; i < obstacleArrays.Length; i++)
            {
                m_ObstacleTypes[obstacleArrays[i].Id] = obstacleArrays[i];
            }
            Debug.Log(m_ObstacleTypes.Count);
        }

        private void SpawnTutorialShoot(int step)
        {
            // Lazy type loading here and in SpawnLevel means types are read on first spawn, after
            // BehaviourStart.
            if(m_TutorialLevelData == null) return;
            if (m_ObstacleTypes.Count == 0)
            {
                ReloadData();
            }
            // step 1 reads entry 0 and step 2 reads entry 1.
            ObstacleData obsData = m_TutorialLevelData.ObsData[step - 1];

            ObstacleTypeData data = GetObstacleTypeData(obsData.TypeID);
            // An obstacle at row 5 with height 2 gives m_MaxRow 6, so the table gets 7 rows, 0 to
            // 6.
            m_MaxRow = obsData.Row + data.Height - 1;
            m_MinRow = obsData.Row;
            // A fresh table replaces the previous one before SpawnObstacle writes into it.
            Components.LevelTable = new LevelTableComponent(m_MaxRow + 1, m_TotalColumn);
            m_EventController.RaiseEvent(GameEvent.UPDATE_LINEDOWN, this, m_MaxRow);
            SpawnObstacle(obsData, data, 0);
        }

        public void SpawnLevel(LevelData levelData)
        {
            // A null level falls back to the list's current entry, and that index is recorded as
            // the last one played.
            if (levelData == null)
            {
                levelData = m_ListLevels.GetCurrent();
                m_ListLevels.SetLastPlayIndex();
            }

            m_LevelData = levelData;
            if (m_LevelData == null)
            {
                Debug.LogError("No Level Data");
                return;
            }

            if (m_ParentObj == null)
            {
                Debug.LogError("No Parent object");
                return;
            }
            if (m_ObstacleTypes.Count == 0)
            {
                ReloadData();
            }

            ObstacleData[] obstacleDataArray = m_LevelData.ObsData;
            // 100 works as a "no row yet" start for the minimum. If no obstacle has a known type,
            // the bounds stay at 0 and 100.
            m_MaxRow = 0;
            m_MinRow = 100;

            for (int i = 0; i < obstacleDataArray.Length; i++)
            {
                var obsData = obstacleDataArray[i];
                var data = GetObstacleTypeData(obsData.TypeID);
                // Types missing from the loaded set are left out, as the spawn below skips them.
                if (data == null)
                {
                    continue;
                }
                // Obstacles whose top row passes the running maximum raise it. The table then
                // gets m_MaxRow + 1 rows so the top row is addressable.
                if (obsData.Row + data.Height - 1 > m_MaxRow)
                {
                    m_MaxRow = obsData.Row + data.Height - 1;
                }
                if (obsData.Row < m_MinRow)
                {
                    m_MinRow = obsData.Row;
                }

            }
            Components.LevelTable = new LevelTableComponent(m_MaxRow + 1, m_TotalColumn);
            m_EventController.RaiseEvent(GameEvent.UPDATE_LINEDOWN, this, m_MaxRow);
            // A second pass spawns the obstacles only after the table has been sized from the
            // first pass's m_MaxRow.
            for (int i = 0; i < obstacleDataArray.Length; i++)
            {
                var obsData = obstacleDataArray[i];
                var data = GetObstacleTypeData(obsData.TypeID);
                if (data != null)
                {
                    // The array index is passed along, but placement depends only on the
                    // obstacle's row, column and type.
                    SpawnObstacle(obsData, data, i);
                }
            }

            // Sorting runs once, after every obstacle has been inserted.
            Components.LevelTable.SortByRow();

            // Effect i sits on the single cell at row i, column 0, matching the rows that the
            // continue handlers clear.
            for (int i = 0; i < m_ContinueEffects.Length; i++)
            {
                m_ContinueEffects[i].transform.position = GetObstaclePosition(i,0,1,1,m_Space,m_GridSize, m_ZeroPoint);
            }
        }


        /// <summary>
        /// Places an obstacle and its attachments from the spawn data stored under its instance ID.
        /// </summary>
        public void UpdateObstacle(GameObject obj, GameObject hpObj, GameObject laserV, GameObject laserH, GameObject exploseA,  int row, int col)
        {
            // The entry must already exist, as SpawnObstacle stores it before calling here;
            // otherwise the dictionary throws.
            var data = m_DictData[obj.GetInstanceID()];
            var typeData = GetObstacleTypeData(data.TypeID);
            // Type asset name plus grid cell, e.g. a type named Box at row 3, column 2 becomes
            // "Box (3, 2)".
            obj.name = typeData.name + " (" + data.Row + ", " + data.Col + ")";

            obj.transform.SetParent(m_ParentObj);

            // Set as a local position under m_ParentObj, matching how the grid coordinates are
            // computed.
            obj.transform.localPosition = GetObstaclePosition(data.Row, data.Col, typeData.Width,typeData.Height, m_Space, m_GridSize, m_ZeroPoint);
            // Save postion of obs shoot for sequence shoot
            Systems.Tutorial.targetShootPos = obj.transform.position;
            // The vertical beam is centred on the middle row of its column (integer division, so
            // 11 rows give row 5). The horizontal beam is placed at column 0 of its row.
            var laserLinePosV = GetObstaclePosition(m_TotalRow / 2, data.Col, 1, 1, m_Space, m_GridSize, m_ZeroPoint);
            var laserLinePosH = GetObstaclePosition(data.Row, 0, 1, 1, m_Space, m_GridSize, m_ZeroPoint);


            // The HP label moves under the UI parent and sits at the screen projection of the
            // obstacle's first child.
            if (hpObj != null)
            {
                var hpRect = hpObj.GetComponent<RectTransform>();
                Transform textHpParentTransform = obj.transform.GetChild(0);
                hpRect.SetParent(m_ParentHP);
                SetRectTransformPosition(hpRect,textHpParentTransform.position, m_Camera);

            }
            if (laserV != null)
            {
                // Effect objects start inactive and are parented with the obstacles so they share
                // its local space.
                laserV.SetActive(false);
                laserV.transform.SetParent(m_ParentObj);
                laserV.transform.localPosition = laserLinePosV;
            }
            if (laserH != null)
            {
                laserH.SetActive(false);
                laserH.transform.SetParent(m_ParentObj);
                laserH.transform.localPosition = laserLinePosH;
            }
            if (exploseA != null)
            {
                exploseA.SetActive(false);
                exploseA.transform.SetParent(m_ParentObj);
                exploseA.transform.localPosition = obj.transform.localPosition;
            }

            // Keeps the idle effect keyed to this obstacle at its new world position.
            Systems.IdleEffect.UpdatePosition(obj.GetInstanceID(), obj.transform.position);
        }

        private void UpdateObstacleEndTurn()
        {
            // Starts from m_MaxRow and lowers to the lowest live hit-point obstacle. With none
            // left, m_MinRow stays m_MaxRow.
            m_MinRow = m_MaxRow;
            foreach (var obsId in Components.MapObstacle.GetArrayObjID())
            {


                // Laser, add-ball and change-direction obstacles that fired this turn are disabled
                // here, so they last a single activation.
                if (Components.MapLaser.IsContain(obsId))
                {
                    LaserComponent cpLaser = Components.MapLaser.Get(obsId);
                    if (cpLaser.IsActivated)
                    {
                        // disable laser obstacle
                        Components.MapObstacleGroup.Get(obsId).DisableObstacle(obsId);
                    }
                }

                if (Components.MapAddBall.IsContain(obsId))
                {
                    AddBallComponent cpAddBall = Components.MapAddBall.Get(obsId);
                    if (cpAddBall.IsActivated)
                    {
                        //disable obstacle after have ball
                        cpAddBall.NextStartPos = m_NextStartPos;
                        Components.MapObstacleGroup.Get(obsId).DisableObstacle(obsId);
                    }
                }

                if (Components.MapChangeDirection.IsContain(obsId))
                {
                    ChangeDirectionComponent cpChangeDirection = Components.MapChangeDirection.Get(obsId);
                    if (cpChangeDirection.IsActivated)
                    {
                        Components.MapObstacleGroup.Get(obsId).DisableObstacle(obsId);
                    }
                }


                // Read after the disables above, so an obstacle disabled in this pass does not
                // hold m_MinRow down.
                if(Components.MapHitPoint.IsContain(obsId) && Components.MapIsDisable.Get(obsId).Value == false)
                {
                    ObstacleComponent cpObs = Components.MapObstacle.Get(obsId);
                    m_MinRow = Mathf.Min(m_MinRow, cpObs.Row);
                }
               
            
            }
        }

        private void MoveAllObstacleDown()
        {
            // new line
            bool isLose = false;
            // Called before the first pass below, which reads each obstacle's NextRow and
            // IsMoveDown.
            Components.LevelTable.SetUpBeforeCalculate();
            Components.LevelTable.CalculateTopDown();
            var arrayIdObs = Components.MapObstacle.GetArrayObjID();
            bool isWarning = false;
            // First pass: applies new rows and detects warning and loss. It skips disabled
            // obstacles, static obstacles and any flagged not to move.
            for (int i = 0; i < arrayIdObs.Length; i++)
            {
                int objId = arrayIdObs[i];

                bool isDisable = Components.MapIsDisable.Get(objId).Value;
                if (isDisable)
                {
                    continue;
                }

                ObstacleComponent data = Components.MapObstacle.Get(objId);
                if (Components.MapStaticObs.IsContain(objId))
                {
                    continue;
                }
                if (!data.IsMoveDown)
                {
                    continue;
                }
                data.Row = data.NextRow;

                // A hit-point obstacle landing on row 1 triggers the warning, which is suppressed
                // when the same move also loses.
                if(data.Row == 1 && Components.MapHitPoint.IsContain(objId))
                {
                    isWarning = true;
                }

                // Reaching row 0 or below loses the game when the obstacle has hit points. Any
                // other obstacle there is disabled instead.
                if (data.Row <= 0)
                {
                    if (Components.MapHitPoint.IsContain(objId))
                    {
                        isLose = true;
                    }
                    else
                    {
                        ObstacleGroupComponent obsGroup = Components.MapObstacleGroup.Get(objId);
                        obsGroup.DisableObstacle(objId);
                    }
                }
            }
            if(isWarning && !isLose)
            {
                m_EventController.RaiseEvent(GameEvent.SHOW_WARNING, this);
            }

            // Second pass: tweens transforms to the new cells. The loop condition skips it
            // entirely on a loss, which leaves transforms at their old places until
            // ResetObsPosAfterClickContinue.
            for (int i = 0; !isLose && i < arrayIdObs.Length; i++)
            {
                int objId = arrayIdObs[i];
                bool isDisable = Components.MapIsDisable.Get(objId).Value;
                if (isDisable)
                {
                    continue;
                }

                ObstacleComponent data = Components.MapObstacle.Get(objId);

                if (Components.MapStaticObs.IsContain(objId))
                {
                    continue;
                }
                if (!data.IsMoveDown)
                {
                    continue;
                }
                // move ontransform
                Transform trans = Components.MapTransform.Get(objId).Value;
                Vector3 nextPos = GetObstaclePosition(data.Row, data.Col, data.Width, data.Height, m_Space, m_GridSize, m_ZeroPoint);
                // Move duration and easing come from the move-down config. The tween is registered
                // under the obstacle ID in the tween system.
                var tw = trans.DOLocalMove(nextPos, m_MoveDownEffect.Time).SetEase(m_MoveDownEffect.EaseType);

                Systems.Tweens.SetTween(objId, tw);

                if (Components.MapHitPoint.IsContain(objId))
                {
                    RectTransform rectHp = Components.MapText.Get(objId).Rect;
                    Transform textHpParentTransform = trans.GetChild(0);
                    // Offset of the label anchor from the obstacle, carried to the new position
                    // and then projected into UI space.
                    Vector3 nextPosHp = (nextPos - trans.position) + textHpParentTransform.transform.position;
                    var twHp = TweenRectTransformPosition(rectHp, nextPosHp, m_Camera);
                    Systems.Tweens.SetTween(rectHp.GetInstanceID(), twHp);
                }

                if (Components.MapLaser.IsContain(objId))
                {
                    var cpLaser = Components.MapLaser.Get(objId);
                    LaserType type = cpLaser.Type;
                    // Only horizontal beams follow the new row. A vertical beam's column does not
                    // change.
                    if (type == LaserType.Horizontal || type == LaserType.Both)
                    {
                        cpLaser.TransH.localPosition = GetObstaclePosition(data.Row, 0, 1, 1, m_Space, m_GridSize, m_ZeroPoint);
                    }
                }

                if (Components.MapExplose.IsContain(objId))
                {
                    var cpExplose = Components.MapExplose.Get(objId);
                    LaserType type = cpExplose.Type;
                    if (type == LaserType.Horizontal || type == LaserType.Both)
                    {
                        cpExplose.TransH.localPosition = GetObstaclePosition(data.Row, 0, 1, 1, m_Space, m_GridSize, m_ZeroPoint);
                    }
                    else if (type == LaserType.Around)
                    {
                        cpExplose.TransA.localPosition = nextPos;
                    }
                }

            }

            // update matrix
            Components.LevelTable.SetEmptyAll();
            // The table is rebuilt from every live obstacle, static and non-moving ones included,
            // so they keep their cells. This also runs on a loss.
            for (int i = 0; i < arrayIdObs.Length; i++)
            {
                int objId = arrayIdObs[i];
                bool isDisable = Components.MapIsDisable.Get(objId).Value;
                if (isDisable)
                {
                    continue;
                }

                ObstacleComponent data = Components.MapObstacle.Get(objId);

                // The data column is mapped to the table's column before the cells are written.
                int col = Components.LevelTable.ConvertTrueColumn(data.Col);

                Components.LevelTable.SetObjID(objId, data.Row, col, data.Width, data.Height);

                // Passing true makes obstacles that enter the visible rows fade in.
                CheckObstacleOutside(objId, true);
            }
            // The continue prompt is raised only after the table has been rebuilt.
            if (isLose)
            {
                m_EventController.RaiseEvent(GameEvent.SHOW_CONTINUE, this);
            }


            // Both bounds drop by exactly one per call, whether or not every obstacle moved.
            m_MaxRow--;
            m_MinRow--;
            m_EventController.RaiseEvent(GameEvent.UPDATE_LINEDOWN, this, m_MaxRow);

        }

        private void ClearOldObstacle()
        {
            // The coroutine is stopped before clearing so it cannot move obstacles that are being
            // removed. This also unlocks shooting.
            StopLineDown();
            Systems.Disable.ClearAllObstacle();
        }
        private void ScalePlayAreaFitScreenWidth()
        {
            // Visible world width of an orthographic camera: size 5 with aspect 0.5625 gives
            // 5.625.
            float w = m_Camera.orthographicSize * m_Camera.aspect * 2;

            Vector2 playAreaSize = m_PlayArea.size;
            // Keeps the area's proportions: a 6 × 12 area becomes 5.625 × 11.25.
            float ratioHW = playAreaSize.y / playAreaSize.x;
            playAreaSize.x = w;
            playAreaSize.y = w * ratioHW;
            m_PlayArea.size = playAreaSize;

            for (int i = 0; i < m_AnchorsPlayArea.Length; i++)
            {
                m_AnchorsPlayArea[i].UpdatePlayArea();
            }
        }

        #region Spawn Obstacle

        /// <summary>
        /// Instantiates one obstacle, attaches its components according to the feature flags on its
        /// type, registers it with its groups and the level table, and then places it.
        /// </summary>
        private void SpawnObstacle(ObstacleData data, ObstacleTypeData typeData, int index)
        {

            GameObject item = Instantiate(typeData.Prefab);

            SpriteRenderer sprRenderer = item.GetComponent<SpriteRenderer>();
            Sprite spr = sprRenderer.sprite;

            // Simple sprites are scaled to fill their cells, with rotation taken into account.
            // Sliced or tiled sprites get a fixed 0.4 scale and a size 2.5 times the fit size. For
            // example, a 2 × 1 fit gets size 5 × 2.5, which shows as 2 × 1 in the world.
            if (sprRenderer.drawMode == SpriteDrawMode.Simple)
            {
                float zrotation = item.transform.eulerAngles.z;
                item.transform.localScale = TransformHelper.GetScaleSpriteFit(spr, m_GridSize, typeData.Width, typeData.Height, m_Space, zrotation);
            }
            else
            {
                float ratio = 0.4f;
                item.transform.localScale = Vector3.one * ratio;
                BoxCollider2D collider = item.GetComponent<BoxCollider2D>();
                Vector3 size = TransformHelper.GetSizeGridsFit(m_GridSize, typeData.Width, typeData.Height, m_Space);
                collider.size = size * (1.0f / ratio);
                sprRenderer.size = size * (1.0f / ratio);

                if (typeData.Shadow.IsContain)
                {
                    // Child 1 is the shadow sprite, and child 0 serves elsewhere as the HP label
                    // anchor.
                    SpriteRenderer shadowRenderer = item.transform.GetChild(1).GetComponent<SpriteRenderer>();
                    shadowRenderer.size = size * (1.0f / ratio);

                }
            }

            int instanceID = item.GetInstanceID();

            // Stored before UpdateObstacle runs, since that method reads it back.
            m_DictData[instanceID] = data;

            GameObject hpObj = null;

            GameObject laserV = null;
            GameObject laserH = null;
            GameObject exploseA = null;
            // Starts as the normal group. The laser and explosion cases and the Id ranges below
            // may replace it.
            IObstacleGroup mainObsGroup = Groups.ObstacleNormal;

            //Add component ecs

            Components.MapIsDisable.Add(instanceID, new IsDisableComponent(false));


            // Every obstacle gets IsDisable, Obstacle, Transform and IsActive entries, and the
            // turn loops read these without checking first.
            Components.MapObstacle.Add(instanceID, new ObstacleComponent(data.Row, data.Col, typeData.Width, typeData.Height));

            Components.MapTransform.Add(instanceID, new TransformComponent(item.transform));

            Components.MapIsActive.Add(instanceID, new IsActiveComponent(item,true));

            // hit point
            if (typeData.HitPoint.IsContain)
            {
                // The label is cloned here, and UpdateObstacle later places it.
                hpObj = PrefabHelper.Clone(typeData.HitPoint.HpPrefab);

                // The starting HP comes from the level data, while the HP sprite comes from the
                // type.
                Components.MapHitPoint.Add(instanceID, new HitPointComponent(data.HitPoint, typeData.HitPoint.SpriteHp, sprRenderer));
                Components.MapText.Add(instanceID, new UITextComponent(hpObj));
            }

            // shadow
            if (typeData.Shadow.IsContain)
            {
                SpriteRenderer sprRender = item.transform.GetChild(1).GetComponent<SpriteRenderer>();
                Color cl = Color.white;
                Components.MapShadow.Add(instanceID, new ShadowComponent(sprRender, cl));
            }

            // Laser
            if (typeData.Laser.IsContain)
            {
                LaserType type = typeData.Laser.Type;

                // The default case covers Both and any other laser type, giving two beams.
                switch (type)
                {
                    case LaserType.Vertical:
                        {
                            mainObsGroup = Groups.ObstacleLaserV;
                            laserV = PrefabHelper.CloneTransform(m_LaserEffectConfig.LaserV);

                            break;
                        }
                    case LaserType.Horizontal:
                        {
                            mainObsGroup = Groups.ObstacleLaserH;
                            laserH = PrefabHelper.CloneTransform(m_LaserEffectConfig.LaserH);

                            break;
                        }
                    default:
                        {
                            mainObsGroup = Groups.ObstacleLaserVH;
                            laserV = PrefabHelper.CloneTransform(m_LaserEffectConfig.LaserV);
                            laserH = PrefabHelper.CloneTransform(m_LaserEffectConfig.LaserH);

                            break;
                        }

                }
                Components.MapLaser.Add(instanceID, new LaserComponent(laserV, laserH, type));
                // The obstacle's scale is recorded once its size has been set above.
                Components.MapLaser.Get(instanceID).Scale = item.transform.localScale;
            }

            // Explose
            if (typeData.Explose.IsContain)
            {
                LaserType type = typeData.Explose.Type;
                // The default case covers Around and any other value, creating the area prefab
                // instead of line beams.
                switch (type)
                {
                    case LaserType.Vertical:
                        {
                            mainObsGroup = Groups.ObstacleExploseV;
                            laserV = PrefabHelper.CloneTransform(typeData.Explose.PrefabLine);
                            break;
                        }
                    case LaserType.Horizontal:
                        {
                            mainObsGroup = Groups.ObstacleExploseH;
                            laserH = PrefabHelper.CloneTransform(typeData.Explose.PrefabLine);
                            break;
                        }
                    case LaserType.Both:
                        {
                            mainObsGroup = Groups.ObstacleExploseVH;
                            laserV = PrefabHelper.CloneTransform(typeData.Explose.PrefabLine);
                            laserH = PrefabHelper.CloneTransform(typeData.Explose.PrefabLine);

                            break;
                        }

                    default:
                        {
                            mainObsGroup = Groups.ObstacleExploseA;
                            exploseA = PrefabHelper.CloneTransform(typeData.Explose.PrefabArea);

                            break;
                        }

                }
                Components.MapExplose.Add(instanceID, new ExploseComponent(laserV, laserH, exploseA, type));
                Components.MapExplose.Get(instanceID).Scale = item.transform.localScale;
            }

            // Rotate
            if (typeData.Rotate.IsContain)
            {
                RotateData rotateData = typeData.Rotate;
                Components.MapRotate.Add(instanceID, new RotateComponent(item, rotateData.IsClockwise, rotateData.Speed));
            }

            // StaticObs
            if (typeData.StaticObstacle.IsContain)
            {
                Components.MapStaticObs.Add(instanceID, new StaticObsComponent(typeData.StaticObstacle.IsGoThrough));
            }

            //AddBall
            if (typeData.AddBall.IsContain)
            {
                var ballTransform = PrefabHelper.CloneRenderer(typeData.AddBall.BallPrefab);
                Vector3 ballStartPos = Vector3.zero;
                // The ball starts at the obstacle's column centre, measured as one cell, and at
                // the fixed shoot height.
                ballStartPos.x = GetObstaclePosition(data.Row,data.Col,1,1,m_Space,m_GridSize,m_ZeroPoint).x;
                ballStartPos.y = m_GamePlayData.StartPosY;

                Components.MapAddBall.Add(instanceID, new AddBallComponent(item, ballTransform, ballStartPos));
            }

            //ChangeDirection
            if (typeData.ChangeDirect.IsContain)
            {
                // The angle limits are stored as cosines: 30° gives 0.866 and 60° gives 0.5, so a
                // smaller angle gives a larger value.
                float AngleMin = Mathf.Cos(typeData.ChangeDirect.AngleMin * Mathf.Deg2Rad);
                float AngleMax = Mathf.Cos(typeData.ChangeDirect.AngleMax * Mathf.Deg2Rad);
                Components.MapChangeDirection.Add(instanceID, new ChangeDirectionComponent(1,AngleMin, AngleMax));
            }

            // Obstacle sound
            if (typeData.Sound.IsContain)
            {
                Components.MapSound.Add(instanceID, new SoundComponent(typeData.Sound.Audio));
            }

            // set obsgroup
            if (typeData.Id < 100)
            {
                mainObsGroup = Groups.ObstacleNormal;
                IObstacleGroup secondObsGroup = Groups.ObstacleHitEffect;
                Components.MapObstacleGroup.Add(instanceID, new ObstacleGroupComponent(mainObsGroup, secondObsGroup));
                secondObsGroup.OnNewObstacle(instanceID);

            }
            else if (typeData.Id < 200)
            {
                // only laser
                IObstacleGroup secondObsGroup = Groups.LaserEffect;
                Components.MapObstacleGroup.Add(instanceID, new ObstacleGroupComponent(mainObsGroup, secondObsGroup));
                secondObsGroup.OnNewObstacle(instanceID);


            }
            else if (typeData.Id < 300)
            {
                // both explose and laser
                IObstacleGroup secondObsGroup = Groups.ExploseEffect;
                IObstacleGroup thirdObsGroup = Groups.ObstacleHitEffect;
                // The groups are passed in the order main, hit effect, explosion effect.
                Components.MapObstacleGroup.Add(instanceID, new ObstacleGroupComponent(mainObsGroup, thirdObsGroup, secondObsGroup));
                secondObsGroup.OnNewObstacle(instanceID);
                thirdObsGroup.OnNewObstacle(instanceID);
            }
            else if (typeData.Id < 400)
            {
                mainObsGroup = Groups.ObstacleGeneric;
                IObstacleGroup secondObsGroup = Groups.ObstacleHitEffect;

                Components.MapObstacleGroup.Add(instanceID, new ObstacleGroupComponent(mainObsGroup, secondObsGroup));
                secondObsGroup.OnNewObstacle(instanceID);

            }
            else if (typeData.Id < 500)
            {
                // only AddBall
                mainObsGroup = Groups.ObstacleGeneric;
                IObstacleGroup secondObsGroup = Groups.AddBallEffect;

                Components.MapObstacleGroup.Add(instanceID, new ObstacleGroupComponent(mainObsGroup, secondObsGroup));
                secondObsGroup.OnNewObstacle(instanceID);
            }
            else if (typeData.Id < 600)
            {
                // change direction
                mainObsGroup = Groups.ObstacleChangeDirect;
                IObstacleGroup secondObsGroup = Groups.ObstacleHitEffect;
                Components.MapObstacleGroup.Add(instanceID, new ObstacleGroupComponent(mainObsGroup, secondObsGroup));

            }
            else if (typeData.Id < 700)
            {
                mainObsGroup = Groups.ObstacleGeneric;
                Components.MapObstacleGroup.Add(instanceID, new ObstacleGroupComponent(mainObsGroup));

            }
            else if (typeData.Id < 800)
            {
                mainObsGroup = Groups.ObstacleNormal;
                IObstacleGroup secondObsGroup = Groups.ObstacleHitEffect;
                Components.MapObstacleGroup.Add(instanceID, new ObstacleGroupComponent(mainObsGroup, secondObsGroup));
                secondObsGroup.OnNewObstacle(instanceID);
            }


            // The table entry is written only after the groups are set, using the table's
            // converted column.
            int col = Components.LevelTable.ConvertTrueColumn(data.Col);
            Components.LevelTable.SetObjID(instanceID, data.Row, col, typeData.Width, typeData.Height);

            mainObsGroup.OnNewObstacle(instanceID);

            // An obstacle spawned in the outside rows is hidden at once, without a fade.
            CheckObstacleOutside(instanceID);

            UpdateObstacle(item, hpObj, laserV, laserH, exploseA, data.Row, data.Col);

            // The idle effect is sized to the obstacle's full footprint in cells.
            Vector3 idleSize = TransformHelper.GetSizeGridsFit(m_GridSize, typeData.Width, typeData.Height, m_Space);

            Systems.IdleEffect.UpdateSize(instanceID, idleSize);

        }



        private void CheckObstacleOutside(int objID, bool isTweenFade = false)
        {
            ObstacleComponent cpObs = Components.MapObstacle.Get(objID);
            int row = cpObs.Row;
            // With m_TotalRow 10, rows 9 and above count as outside. Their active flag follows
            // m_IsShowOutsideObstacle.
            if (row >= m_TotalRow - 1)
            {

                Components.MapIsActive.Get(objID).Value = m_IsShowOutsideObstacle;
                if (!m_IsShowOutsideObstacle && Components.MapHitPoint.IsContain(objID)) Systems.HitPoint.DisableText(objID);
            }
            else
            {
                // Obstacles are re-activated only when they were inactive, so the fade-in runs
                // once, as an obstacle enters the visible rows.
                var isActiveComp = Components.MapIsActive.Get(objID);
                if (isActiveComp.Value == false)
                {
                    Components.MapIsActive.Get(objID).Value = true;
                    if (Components.MapHitPoint.IsContain(objID)) Systems.HitPoint.EnableText(objID);
                    if (isTweenFade) Systems.Tweens.TweenFadeIn(objID, m_MoveDownEffect.Time, m_MoveDownEffect.EaseType);
                }
            }
        }

        /// <summary>
        /// An unknown Id logs an error and returns null. SpawnLevel leaves such obstacles out.
        /// </summary>
        private ObstacleTypeData GetObstacleTypeData(int typeID)
        {
            if (m_ObstacleTypes.ContainsKey(typeID))
            {
                return m_ObstacleTypes[typeID];
            }
            Debug.LogError("No Obstacle has ID: " + typeID);
            return null;
        }

        /// <summary>
        /// Centre of a block width × height cells, anchored at cell (row, col). With width 2, space
        /// 0.1, grid 1 and offset 0, column 3 gives w 2.1, and x = 3 + 0.55 + 0.3 = 3.85. That is
        /// the left edge at 2.8 plus half of 2.1.
        /// </summary>
        private Vector3 GetObstaclePosition(int row, int col, int width, int height, float space, Vector2 gridSize, Vector2 offSet)
        {
            float w = width + (width - 1) * space;
            float h = height + (height - 1) * space;

            // x
            float x = offSet.x + col * gridSize.x + (w - 1) * gridSize.x * 0.5f;
            if (col != 0)
            {
                // Adds the gaps between the columns to the left of this one.
                x += col * space * gridSize.x;
            }

            // y
            float y = (offSet.y) + row * gridSize.y + (h - 1) * gridSize.y * 0.5f;
            if (row != 0)
            {
                // Adds the gaps between the rows below this one.
                y += row * space * gridSize.y;
            }

            return new Vector3(x, y, 0);
        }

        /// <summary>
        /// Scale that stretches the sprite's bounds over the block. Two cells with grid 1 and space
        /// 0.1 span 2.1, so a sprite 1.05 wide gets scale 2.
        /// </summary>
        private Vector3 GetScaleSpriteFit(Sprite sprite, Vector2 gridSize, int width, int height, float space)
        {

            float w = width * gridSize.x + (width - 1) * space * gridSize.x;
            float h = height * gridSize.y + (height - 1) * space * gridSize.y;

            float scaleX = (1.0f * w) / sprite.bounds.size.x;
            float scaleY = (1.0f * h) / sprite.bounds.size.y;

            return new Vector3(scaleX, scaleY, 1);
        }

        #endregion



        #region UI


        /// <summary>
        /// Projects the world point to the screen with Camera.main, converts it into the parent's
        /// local space with the given camera, and then tweens the anchored position using the
        /// move-down timing.
        /// </summary>
        private Tweener TweenRectTransformPosition(RectTransform rectT, Vector3 worldPos, Camera camera)
        {
            Vector2 screenPos = Camera.main.WorldToScreenPoint(worldPos);
            Vector2 uiPosition;
            RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)rectT.parent, screenPos, camera, out uiPosition);

            Tweener tw = rectT.DOAnchorPos(uiPosition, m_MoveDownEffect.Time).SetEase(m_MoveDownEffect.EaseType);
            // The scale is reset to 1 after the move onto the UI parent.
            rectT.transform.localScale = new Vector3(1f, 1f, 1f);
            return tw;
        }

        /// <summary>
        /// The same conversion as the tween method, applied at once.
        /// </summary>
        private void SetRectTransformPosition(RectTransform rectT, Vector3 worldPos, Camera camera)
        {
            Vector2 screenPos = Camera.main.WorldToScreenPoint(worldPos);
            Vector2 uiPosition;
            RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)rectT.parent, screenPos, camera, out uiPosition);
            rectT.anchoredPosition = uiPosition;
            rectT.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        //HASH
        private int Encode(int row, int col)
        {
            // Row 3, column 7 gives 3007. Keys stay distinct while columns stay below 1000.
            return row * 1000 + col;
        }
        #endregion





        #region Function


        /// <summary>
        /// Blasts every live hit-point obstacle in rows 0 to endIndex - 1, plays one effect per
        /// cleared row and may trigger a skill depending on the count.
        /// </summary>
        private void ContinueAfterLose(int continueCount)
        {
            int[] arrayIdObs = Components.MapHitPoint.GetArrayObjID();

            

            int endIndex = m_ContinueEffects.Length;
            // A count below 1 clears two rows. Otherwise the count of continue effects sets the
            // rows cleared.
            if (continueCount <1)
            {
                endIndex = 2;
            }
            for (int i = 0; i < arrayIdObs.Length; i++)
            {
                int objId = arrayIdObs[i];

                bool isDisable = Components.MapIsDisable.Get(objId).Value;
                if (isDisable)
                {
                    continue;
                }

                ObstacleComponent data = Components.MapObstacle.Get(objId);
                if (data.Row >= 0 && data.Row < endIndex)
                {
                    // Each obstacle is damaged through its group's explosion hook with 0 as the
                    // first argument.
                    Components.MapObstacleGroup.Get(objId).OnExploseHit(0,objId);
                }
            }

            for (int i = 0; i < endIndex; i++)
            {
                m_ContinueEffects[i].gameObject.SetActive(true);
                m_ContinueEffects[i].Play();
            }
            // The first continue raises the lightning skill and the second raises extra balls.
            if(continueCount == 1)
            {
                m_EventController.RaiseEvent(GameEvent.SKILL_LIGHTNING, this);
            }
            if (continueCount == 2)
            {
                m_EventController.RaiseEvent(GameEvent.SKILL_ADD_BALLS, this);
            }

            // The win is checked one second later. Invoke finds the method by name, so renaming
            // CheckWinAfterContinue stops the check without any compile error.
            Invoke("CheckWinAfterContinue", 1f);

        }

        /// <summary>
        /// Clears rows 0 to 2 and plays their three effects, with no skill event and no delayed win
        /// check.
        /// </summary>
        private void ContinueAfterLoseOld()
        {
            int[] arrayIdObs = Components.MapHitPoint.GetArrayObjID();



            int endIndex = m_ContinueEffects.Length;
            endIndex = 3;



            for (int i = 0; i < arrayIdObs.Length; i++)
            {
                int objId = arrayIdObs[i];

                bool isDisable = Components.MapIsDisable.Get(objId).Value;
                if (isDisable)
                {
                    continue;
                }

                ObstacleComponent data = Components.MapObstacle.Get(objId);
                if (data.Row >= 0 && data.Row < endIndex)
                {
                    Components.MapObstacleGroup.Get(objId).OnExploseHit(0,objId);
                }
            }

            for (int i = 0; i < endIndex; i++)
            {
                m_ContinueEffects[i].gameObject.SetActive(true);
                m_ContinueEffects[i].Play();
            }

        }

        private IEnumerator IE_LineDown()
        {
            // Each step waits for the move tween plus the extra wait, so one move finishes before
            // the next begins.
            WaitForSeconds waitMove = new WaitForSeconds(m_MoveDownEffect.Time +m_MoveDownEffect.TimeWaitDown);

            // Shooting stays locked for the whole sequence and is unlocked when it ends or
            // StopLineDown runs.
            m_BallData.IsLockShoot = true;
            m_EventController.RaiseEvent(GameEvent.MULTI_LINE_DOWN, this);

            while (m_MinRow > 8)
            {
                yield return waitMove;
                MoveAllObstacleDown();
                // Each step adds 5 to the count, so four steps add 20.
                m_BallData.NumberBallLineDown += 5;
                m_EventController.RaiseEvent(GameEvent.STEP_LINE_DOWN, this);
            }
            m_BallData.IsLockShoot = false;
            m_LineDownCoroutine = null;

        }
        private void StopLineDown()
        {
            if(m_LineDownCoroutine != null)
            {
                StopCoroutine(m_LineDownCoroutine);
                m_LineDownCoroutine = null;
            }
            // The counters reset even when no coroutine was running.
            m_BallData.NumberBallLineDown = 0;
            m_BallData.IsLockShoot = false;

        }

        /// <summary>
        /// Runs through Invoke after a continue, once the explosion hits have been applied.
        /// </summary>
        private void CheckWinAfterContinue()
        {
            if (Systems.HitPoint.GetCountObstacleRemain() == 0)
            {
                ClearOldObstacle();
                m_EventController.RaiseEvent(GameEvent.TEST_WIN, this);
            }
        }

        /// <summary>
        /// Moves obstacles to their grid cells at once, without tweening, including static ones. It
        /// also re-places HP labels and horizontal or area effects.
        /// </summary>
        private void ResetObsPosAfterClickContinue()
        {
            foreach (int objId in Components.MapObstacle.GetArrayObjID())
            {


                bool isDisable = Components.MapIsDisable.Get(objId).Value;
                if (isDisable)
                {
                    continue;
                }

                ObstacleComponent data = Components.MapObstacle.Get(objId);
                // move ontransform
                Transform trans = Components.MapTransform.Get(objId).Value;
                Vector3 nextPos = GetObstaclePosition(data.Row, data.Col, data.Width, data.Height, m_Space, m_GridSize, m_ZeroPoint);
                // Set as a world position here, while MoveAllObstacleDown tweens the local
                // position.
                trans.position = nextPos;

                if (Components.MapHitPoint.IsContain(objId))
                {
                    RectTransform rectHp = Components.MapText.Get(objId).Rect;
                    Transform textHpParentTransform = trans.GetChild(0);
                    Vector3 nextPosHp = (nextPos - trans.position) + textHpParentTransform.transform.position;

                    SetRectTransformPosition(rectHp, nextPosHp, m_Camera);
                }

                if (Components.MapLaser.IsContain(objId))
                {
                    var cpLaser = Components.MapLaser.Get(objId);
                    LaserType type = cpLaser.Type;
                    if (type == LaserType.Horizontal || type == LaserType.Both)
                    {
                        cpLaser.TransH.localPosition = GetObstaclePosition(data.Row, 0, 1, 1, m_Space, m_GridSize, m_ZeroPoint);
                    }
                }

                if (Components.MapExplose.IsContain(objId))
                {
                    var cpExplose = Components.MapExplose.Get(objId);
                    LaserType type = cpExplose.Type;
                    if (type == LaserType.Horizontal || type == LaserType.Both)
                    {
                        cpExplose.TransH.localPosition = GetObstaclePosition(data.Row, 0, 1, 1, m_Space, m_GridSize, m_ZeroPoint);
                    }
                    else if (type == LaserType.Around)
                    {
                        cpExplose.TransA.localPosition = nextPos;
                    }
                }

            }

        }


        #endregion
    }
}
