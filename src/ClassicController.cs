/*
 * Runs the Classic-mode board: it sizes a grid of cells from a play-area collider, spawns one new
 * row of obstacles per wave at the top, and moves every live obstacle down one row per turn with
 * tweens. Obstacles are created from ObstacleTypeData assets and registered in shared component
 * maps keyed by GameObject instance ID, with the maps and systems living on the static Components,
 * Systems and Groups holders. Control arrives through OnEventRaise: a new game clears the board
 * and spawns wave 1, and each next turn runs end-of-turn cleanup, then the move-down, then a new
 * row, in that order. BehaviourStart must run first, because Setup fills the grid size, zero point
 * and level table that every placement reads. Losing raises SHOW_CONTINUE, and a continue clears
 * the low rows of hit-point obstacles and plays row effects.
 */
using DG.Tweening;
using UnityEngine;
using Archon.SwissArmyLib.Utils;
using System;
using System.Collections.Generic;

namespace DORLAVIA
{

    public class ClassicController : MonoBehaviour, IEventListener, IEventBehaviour
    {

        [SerializeField]
        private Camera m_Camera;
        [SerializeField]
        private Transform m_ParentObj;
        [SerializeField]
        private Transform m_ParentHP;
        /// <summary>
        /// Number of grid rows. New rows spawn at m_TotalRow - 2, and rows at m_TotalRow - 1 or
        /// above count as outside the visible board.
        /// </summary>
        [SerializeField]
        private int m_TotalRow;
        /// <summary>
        /// Number of grid columns, and the length of each spawned row array. It must hold 1
        /// add-ball slot, an optional bonus slot and up to 10 normal obstacles (so 12 from wave 90
        /// on), or SpawnNewRow indexes past the array.
        /// </summary>
        [SerializeField]
        private int m_TotalColumn;
        /// <summary>
        /// Gap between cells as a fraction of one cell. Positions and sizes multiply it by
        /// m_GridSize, so 0.1 means a tenth of a cell.
        /// </summary>
        [SerializeField]
        private float m_Space;
        /// <summary>
        /// Margin on each side of the grid, also measured in cells. Setup counts it twice per axis
        /// when dividing the play area into cells.
        /// </summary>
        [SerializeField]
        private float m_SpaceAtBorder;
        [SerializeField]
        private BoxCollider2D m_PlayArea;
        /// <summary>
        /// When set, BehaviourStart stretches the play area to the camera's visible width before
        /// Setup reads its size.
        /// </summary>
        [SerializeField]
        private bool m_IsScaleFitScreenWidth;
        [SerializeField]
        private AnchorByPlayArea[] m_AnchorsPlayArea;
        [SerializeField]
        private GamePlayData m_GamePlayData;

        [Header("Config Effect")]
        [SerializeField]
        private ObsHitEffectConfig m_HitEffectConfig;
        [SerializeField]
        private LaserEffectConfig m_LaserEffectConfig;
        [SerializeField]
        private MoveDownEffectConfig m_MoveDownEffect;

        [Header("Continue Effect")]
        [SerializeField]
        private GameObject m_ContinueEffect;

        /// <summary>
        /// One particle system per child of m_ContinueEffect. Child i sits on row i, column 0, so
        /// each effect marks one bottom row.
        /// </summary>
        private ParticleSystem[] m_ContinueEffects;

        private EventController m_EventController;
        /// <summary>
        /// Written to IsActive for obstacles in the outside rows, so it decides whether those
        /// obstacles show before they enter the board.
        /// </summary>
        private bool m_IsShowOutsideObstacle;

        /// <summary>
        /// Obstacle type assets keyed by their Id. ReloadData fills it, and a later asset with the
        /// same Id replaces an earlier one.
        /// </summary>
        private Dictionary<int, ObstacleTypeData> m_ObstacleTypes = new Dictionary<int, ObstacleTypeData>();
        /// <summary>
        /// Spawn row and column per obstacle instance ID. UpdateObstacle reads it to name and place
        /// a freshly made object.
        /// </summary>
        private Dictionary<int, ObstacleData> m_DictData = new Dictionary<int, ObstacleData>();
        /// <summary>
        /// Number of the next wave to spawn. TEST_START_NEW resets it to 1, and each spawn
        /// post-increments it.
        /// </summary>
        private int m_WaveIndex;
        private int[] m_NewRowObsArr;
        /// <summary>
        /// World size of one cell, from Setup.
        /// </summary>
        private Vector2 m_GridSize;
        /// <summary>
        /// Center of the bottom-left reference cell: x is the play area's center x, and y is half a
        /// cell above the collider's bottom edge.
        /// </summary>
        private Vector3 m_ZeroPoint;
        /// <summary>
        /// Start position last received through UPDATE_NEXT_POS. It is handed to add-ball obstacles
        /// that are activated at turn end.
        /// </summary>
        private Vector2 m_NextStartPos;

        /// <summary>
        /// Bonus type IDs, drawn uniformly, so each is picked with probability 1/4.
        /// </summary>
        private int[] m_IdBonusArr = new int[] { 500, 100, 101, 102 };
        /// <summary>
        /// Normal type IDs drawn uniformly. Eight of the twelve entries are 0, so type 0 comes up
        /// 2/3 of the time and each of 10 to 13 comes up 1/12 of the time.
        /// </summary>
        private int[] m_IdNormalObs = new int[] { 0, 0, 0, 0, 0, 0, 0, 0, 10, 11, 12, 13 };

        /// <summary>
        /// Normal-obstacle count ranges for wave bands that match the thresholds in
        /// GetNumNormalObs.
        /// </summary>
        private NormalObsSpawnData m_Normal_01_05;
        private NormalObsSpawnData m_Normal_06_20;
        private NormalObsSpawnData m_Normal_21_35;
        private NormalObsSpawnData m_Normal_36_45;
        private NormalObsSpawnData m_Normal_46_60;
        private NormalObsSpawnData m_Normal_61_79;
        private NormalObsSpawnData m_Normal_80_INF;
        /// <summary>
        /// Double-HP settings for wave bands that match GetListDoubleHp. Each holds a wave spacing
        /// (Distance) and a min/max count.
        /// </summary>
        private DoubleHpSpawnData m_DoubleHp_10_29;
        private DoubleHpSpawnData m_DoubleHp_30_59;
        private DoubleHpSpawnData m_DoubleHp_60_79;
        private DoubleHpSpawnData m_DoubleHp_80_INF;
        /// <summary>
        /// Bonus spacing per wave band, used by IsNeedSpawnBonus as a modulus on the wave number.
        /// </summary>
        private BonusSpawnData m_Bonus_01_29;
        private BonusSpawnData m_Bonus_30_59;
        private BonusSpawnData m_Bonus_60_89;
        private BonusSpawnData m_Bonus_90_INF;

        /// <summary>
        /// -1 means the art variant has not been read yet. ReloadData reads it lazily so it can run
        /// before the end of BehaviourStart.
        /// </summary>
        private int m_ABTestArt = -1;


        public void BehaviourFixedUpdate(float deltaTime)
        {
        }

        /// <summary>
        /// Initialisation order matters here. The play area is rescaled first, Setup then turns its
        /// size into cells, and the continue effects are placed last because they need m_GridSize
        /// and m_ZeroPoint. The effect groups are cast with "as", so a group of another type gives
        /// null and SetConfig throws.
        /// </summary>
        public void BehaviourStart(EventController eventController)
        {
            m_EventController = eventController;

            if (m_IsScaleFitScreenWidth)
            {
                ScalePlayAreaFitScreenWidth();
            }
            
            HitEffectGroup hitEffectGroup = Groups.ObstacleHitEffect as HitEffectGroup;
            hitEffectGroup.SetConfig(m_HitEffectConfig);

            LaserEffectGroup laserEffectGroup = Groups.LaserEffect as LaserEffectGroup;
            laserEffectGroup.SetConfig(m_LaserEffectConfig);

            ExploseEffectGroup exploseEffectGroup = Groups.ExploseEffect as ExploseEffectGroup;
            // The explosion group is given the laser config, the same object passed to the laser
            // group.
            exploseEffectGroup.SetConfig(m_LaserEffectConfig);

            // Setup also loads the obstacle types through ReloadData on first use, which reads the
            // art variant. The read at the end of this method repeats that same key.
            Setup();

            SetupSpawnData();

            //Continues
            var countContinues = m_ContinueEffect.transform.childCount;
            m_ContinueEffects = new ParticleSystem[countContinues];
            for (int i = 0; i < countContinues; i++)
            {
                m_ContinueEffects[i] = m_ContinueEffect.transform.GetChild(i).GetComponent<ParticleSystem>();
                m_ContinueEffects[i].gameObject.SetActive(false);
                // Row i, column 0, one cell wide. With 3 children, the effects sit on rows 0, 1
                // and 2.
                m_ContinueEffects[i].transform.position = GetObstaclePosition(i, 0, 1, 1, m_Space, m_GridSize, m_ZeroPoint);
            }

            m_ABTestArt = ServicesManager.ABTest().GetValue("ABTestArt");
        }

        private void SetupSpawnData()
        {
            m_Normal_01_05 = new NormalObsSpawnData(3, 5);
            m_Normal_06_20 = new NormalObsSpawnData(3, 6);
            m_Normal_21_35 = new NormalObsSpawnData(4, 7);
            m_Normal_36_45 = new NormalObsSpawnData(5, 8);
            m_Normal_46_60 = new NormalObsSpawnData(6, 9);
            m_Normal_61_79 = new NormalObsSpawnData(7, 10);
            m_Normal_80_INF = new NormalObsSpawnData(8, 10);

            m_DoubleHp_10_29 = new DoubleHpSpawnData(5, 1, 1);
            m_DoubleHp_30_59 = new DoubleHpSpawnData(4, 1, 2);
            m_DoubleHp_60_79 = new DoubleHpSpawnData(3, 1, 2);
            m_DoubleHp_80_INF = new DoubleHpSpawnData(3, 2, 3);

            m_Bonus_01_29 = new BonusSpawnData(2);
            m_Bonus_30_59 = new BonusSpawnData(3);
            m_Bonus_60_89 = new BonusSpawnData(4);
            m_Bonus_90_INF = new BonusSpawnData(5);
        }

        public void BehaviourUpdate()
        {

        }

        /// <summary>
        /// Entry point for game events. Only the cases below act; every other event is ignored.
        /// </summary>
        public void OnEventRaise(GameEvent gameEvent, object sender, params object[] param)
        {
            switch (gameEvent)
            {
                case GameEvent.TEST_START_NEW:
                    {
                        Components.GameMode = Mode.Classic;
                        Systems.HitPoint.GameMode = Mode.Classic;
                        ClearOldObstacle();

                        // Wave 1 is spawned and m_WaveIndex becomes 2 for the next turn.
                        m_WaveIndex = 1;
                        SpawnNewRow(m_WaveIndex++);

                        m_EventController.RaiseEvent(GameEvent.LOG_PLAY, Mode.Classic, new object[] { 0 });


                    }
                    break;

                case GameEvent.TEST_NEXT_TURN:
                    {
                        // End-of-turn disables come before the move, so the move loop can skip
                        // obstacles flagged as disabled. The new row spawns after the move, once
                        // the spawn row m_TotalRow - 2 has been vacated.
                        UpdateObstacleEndTurn();
                        MoveAllObstacleDown();
                        SpawnNewRow(m_WaveIndex++);
                    }
                    break;

                case GameEvent.CLICK_MENU:
                    {
                        ClearOldObstacle();
                    }
                    break;

                case GameEvent.CONTINUE_AFTER_LOSE:
                    {
                        int continueType = ServicesManager.ABTest().GetValue("ABTestContinue");
                        // Snapping obstacles back to their grid cells comes before either continue
                        // variant. It runs whatever the A/B value is.
                        ResetObsPosAfterClickContinue();

                        if (continueType == 0)
                        {
                            ContinueAfterLoseOld();
                        }
                        else
                        {
                            // Only the non-zero variant reads param[0], which must box an int.
                            ContinueAfterLose((int)param[0]);
                        }

                    }
                    break;
                case GameEvent.UPDATE_NEXT_POS:
                    {
                        // The argument must box a Vector3: unboxing to Vector3 throws
                        // InvalidCastException for any other type. The value is then narrowed to
                        // Vector2, which drops z.
                        m_NextStartPos = (Vector3)param[0];
                    }
                    break;

                default:
                    break;
            }
        }

        
        /// <summary>
        /// Fills m_ObstacleTypes from every ObstacleTypeData asset in one of two Resources folders.
        /// An art value of 0 picks the first folder, and any other value picks the second.
        /// </summary>
        private void ReloadData()
        {
            if (m_ABTestArt < 0)
            {
                m_ABTestArt = ServicesManager.ABTest().GetValue("ABTestArt");
            }
            ObstacleTypeData[] data;
            if (m_ABTestArt == 0)
            {
                Debug.Log("Load obstype 1");
                data = Resources.LoadAll<ObstacleTypeData>("ObstacleType-2/ObsType1");
            }
            else
            {
                Debug.Log("Load obstype 2");
                data = Resources.LoadAll<ObstacleTypeData>("ObstacleType-2/ObsType2");
            }

            // Clearing first means only types from the chosen folder stay in the map.
            m_ObstacleTypes.Clear();

            for (int i = 0; i < data.Length; i++)
            {
                m_ObstacleTypes[data[i].Id] = data[i];
            }
        }
        /// <summary>
        /// An orthographic camera's size is half the view height, so the visible width is size ×
        /// aspect × 2. With size 5 and aspect 0.5625, the width is 5.625, and a (4, 8) area becomes
        /// (5.625, 11.25), keeping its 2:1 height ratio.
        /// </summary>
        private void ScalePlayAreaFitScreenWidth()
        {
            float width = m_Camera.orthographicSize * m_Camera.aspect * 2;
            var oldSize = m_PlayArea.size;
            var scaleRate = oldSize.y / oldSize.x;

            oldSize.x = width;
            oldSize.y = width * scaleRate;

            m_PlayArea.size = oldSize;

            // The anchors are refreshed after the collider resize so they can follow its new size.
            for (int i = 0; i < m_AnchorsPlayArea.Length; i++)
            {
                m_AnchorsPlayArea[i].UpdatePlayArea();
            }
        }
        /// <summary>
        /// Splits the play area into cells and sets the origin and level table used by every later
        /// placement. It returns early without a parent object, leaving the grid unset.
        /// </summary>
        private void Setup()
        {
            if (m_ParentObj == null)
            {
                Debug.LogError("No Parent object");
                return;
            }
            if (m_ObstacleTypes.Count == 0)
            {
                ReloadData();
            }


            var widthPlayArea = m_PlayArea.size.x;
            var heightPlayArea = m_PlayArea.size.y;

            // Total height in cell units: the rows, the gaps between them and a border on both
            // sides. With 10 rows, a space of 0.1 and a border of 0.2, this is 10 + 0.9 + 0.4 =
            // 11.3, so an 11.3-tall area gives cells of height 1.
            var heightPlayAreaGrids = m_TotalRow + ((m_TotalRow - 1) * m_Space) + (m_SpaceAtBorder * 2);
            var widthPlayAreaGrids = m_TotalColumn + ((m_TotalColumn - 1) * m_Space) + (m_SpaceAtBorder * 2);
            m_GridSize = new Vector2(widthPlayArea / widthPlayAreaGrids, heightPlayArea / heightPlayAreaGrids);

            m_NewRowObsArr = new int[m_TotalColumn];
            // The level table is recreated with the grid dimensions, replacing any earlier table
            // on Components.
            Components.LevelTable = new LevelTableComponent(m_TotalRow, m_TotalColumn);

            // Collider center in world space (transform position plus collider offset). Moving
            // down half its height and up half a cell gives the center of the bottom row.
            m_ZeroPoint = m_PlayArea.transform.position + (Vector3)m_PlayArea.offset;
            m_ZeroPoint.y -= m_PlayArea.size.y * 0.5f;
            m_ZeroPoint.y += m_GridSize.y * 0.5f;
        }
        /// <summary>
        /// Finishes a new obstacle: it names and parents the object, moves it to its cell, and
        /// attaches its HP text and any beam or area objects. The row and col parameters are not
        /// read; the position comes from m_DictData.
        /// </summary>
        public void UpdateObstacle(GameObject obj, GameObject hpObj, GameObject laserV, GameObject laserH, GameObject exploseA, int row, int col)
        {
            var data = m_DictData[obj.GetInstanceID()];
            var typeData = GetObstacleTypeData(data.TypeID);
            // Names take the form "TypeName (row, col)". This throws if the instance ID was never
            // stored in m_DictData or if the type lookup returned null.
            obj.name = typeData.name + " (" + data.Row + ", " + data.Col + ")";

            obj.transform.SetParent(m_ParentObj); //set parent for obstabel
            obj.transform.localPosition = GetObstaclePosition(data.Row, data.Col, typeData.Width, typeData.Height, m_Space, m_GridSize, m_ZeroPoint);

            // The vertical laser beam spans the board height, so it is placed at the middle row of
            // the block's column. The horizontal beam is placed at column 0 of the block's row.
            Vector3 initialLaserPosV = GetObstaclePosition(m_TotalRow / 2, data.Col, 1, 1, m_Space, m_GridSize, m_ZeroPoint);
            Vector3 initialLaserPosH = GetObstaclePosition(data.Row, 0, 1, 1, m_Space, m_GridSize, m_ZeroPoint);

            if (hpObj != null)
            {
                var hpTrans = hpObj.GetComponent<RectTransform>();
                Transform obsTrans = obj.transform.GetChild(0);
                // The HP text goes under the HP parent and sits at the screen projection of the
                // obstacle's first child. Prefabs with hit points need that child at index 0.
                hpTrans.SetParent(m_ParentHP);
                SetRectTransformPosition(hpTrans, obsTrans.position, m_Camera);
            }

            if (laserV != null)
            {
                // The beam and area objects start hidden and parented with the obstacles, so they
                // share the same local coordinate space.
                laserV.SetActive(false);
                laserV.transform.SetParent(m_ParentObj);
                laserV.transform.localPosition = initialLaserPosV;
            }

            if (laserH != null)
            {
                laserH.SetActive(false);
                laserH.transform.SetParent(m_ParentObj);
                laserH.transform.localPosition = initialLaserPosH;
            }

            if (exploseA != null)
            {
                exploseA.SetActive(false);
                exploseA.transform.SetParent(m_ParentObj);
                exploseA.transform.localPosition = obj.transform.localPosition;
            }

            // The idle effect is told the obstacle's world position.
            Systems.IdleEffect.UpdatePosition(obj.GetInstanceID(), obj.transform.position);
        }
        /// <summary>
        /// Returns the center of a block width × height cells, whose bottom-left cell is at (row,
        /// col). Example: grid (1, 1), space 0.1, offset (0, 0), row 2, col 3, width 1 gives x = 3
        /// + 3 × 0.1 = 3.3. With width 2, totalWidth is 2.1, so x = 3 + 0.55 + 0.3 = 3.85.
        /// </summary>
        private Vector3 GetObstaclePosition(int row, int col, int width, int height, float space, Vector2 gridSize, Vector2 offSet)
        {
            var totalWidth = width + ((width - 1) * space);
            var totalHeight = height + ((height - 1) * space);

            // Half of the block's extra span, beyond one cell, moves the center from the first
            // cell to the middle of the block.
            var x = offSet.x + (col * gridSize.x) + ((totalWidth - 1) * gridSize.x * 0.5f);
            if (col != 0)
            {
                x += col * space * gridSize.x;
            }

            // Rows grow upward from offSet.y, so row 0 is the bottom row and m_TotalRow - 2 is the
            // spawn row.
            var y = offSet.y + (row * gridSize.y) + ((totalHeight - 1) * gridSize.y * 0.5f);
            if (row != 0)
            {
                y += row * space * gridSize.y;
            }

            return new Vector3(x, y, 0);
        }
        /// <summary>
        /// Scale that stretches a sprite over width × height cells including the gaps between them.
        /// Example: grid 1, space 0.1, width 2 gives 2.1 world units, divided by the sprite's
        /// width.
        /// </summary>
        private Vector3 GetScaleSpriteFit(Sprite sprite, Vector2 gridSize, int width, int height, float space)
        {
            var objWidth = width * gridSize.x + ((width - 1) * space * gridSize.x);
            var objHeight = height * gridSize.y + ((height - 1) * space * gridSize.y);

            var scaleWidth = 1f * objWidth / sprite.bounds.size.x;
            var scaleHeight = 1f * objHeight / sprite.bounds.size.y;

            return new Vector3(scaleWidth, scaleHeight, 1);
        }
        /// <summary>
        /// Moves a UI element over a world point. The point is projected to screen space, then
        /// mapped into the parent RectTransform's local space using the given camera.
        /// </summary>
        private void SetRectTransformPosition(RectTransform rectT, Vector3 worldPos, Camera camera)
        {
            var screenPoint = (Vector2)Camera.main.WorldToScreenPoint(worldPos);
            Vector2 localPoint;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rectT.parent as RectTransform, screenPoint,
                camera, out localPoint);
            rectT.anchoredPosition = localPoint;
            // Scale is reset because Transform.SetParent keeps world scale by default, which can
            // leave the local scale at something other than one.
            rectT.localScale = new Vector3(1, 1, 1);
        }
        /// <summary>
        /// Returns null and logs an error for an unknown ID. Callers use the result directly, so a
        /// missing type ends in a NullReferenceException.
        /// </summary>
        private ObstacleTypeData GetObstacleTypeData(int typeID)
        {
            if (m_ObstacleTypes.ContainsKey(typeID) == true)
            {
                return m_ObstacleTypes[typeID];
            }
            Debug.LogError("No Obstacle has ID: " + typeID);
            return null;
        }

        private void ClearOldObstacle()
        {
            Systems.Disable.ClearAllObstacle();
        }
        /// <summary>
        /// Runs before the move-down. Laser, add-ball and change-direction obstacles that were
        /// activated this turn are disabled through their obstacle group.
        /// </summary>
        private void UpdateObstacleEndTurn()
        {
            var arrObjId = Components.MapObstacle.GetArrayObjID();
            foreach (var objID in arrObjId)
            {
                //Update Laser
                if (Components.MapLaser.IsContain(objID))
                {
                    var laserComponent = Components.MapLaser.Get(objID);
                    if (laserComponent.IsActivated)
                    {
                        Components.MapObstacleGroup.Get(objID).DisableObstacle(objID);
                    }
                }
                //Update AddBall
                if (Components.MapAddBall.IsContain(objID))
                {
                    var addballComponent = Components.MapAddBall.Get(objID);
                    if (addballComponent.IsActivated)
                    {
                        // The add-ball component gets the latest start position before it is
                        // disabled.
                        addballComponent.NextStartPos = m_NextStartPos;
                        Components.MapObstacleGroup.Get(objID).DisableObstacle(objID);
                    }
                }

                //Update Obstacle Change Direction
                if (Components.MapChangeDirection.IsContain(objID))
                {
                    var changeDirectionComponent = Components.MapChangeDirection.Get(objID);
                    if (changeDirectionComponent.IsActivated)
                    {
                        Components.MapObstacleGroup.Get(objID).DisableObstacle(objID);
                    }
                }
            }
        }
        /// <summary>
        /// Moves every live obstacle one row down with a tween, then rebuilds the level table from
        /// the new rows. An obstacle with hit points that reaches row 0 or below raises
        /// SHOW_CONTINUE once, after both loops.
        /// </summary>
        private void MoveAllObstacleDown()
        {
            bool isRemainOnTable = false;
            int countObs = 0;
            var arrObjId = Components.MapObstacle.GetArrayObjID();
            foreach (var objID in arrObjId)
            {
                bool isDisable = Components.MapIsDisable.Get(objID).Value;
                if (isDisable == true)
                {
                    continue;
                }

                countObs++;

                var obsCom = Components.MapObstacle.Get(objID);
                // Row is decremented on the component itself, so the new row is what the table
                // rebuild below reads.
                obsCom.Row--;

                // A warning is raised for each HP obstacle that lands on row 1, so several can
                // fire in one turn.
                if (obsCom.Row == 1)
                {
                    if (Components.MapHitPoint.IsContain(objID))
                    {
                        m_EventController.RaiseEvent(GameEvent.SHOW_WARNING, this, null);
                    }
                }

                // Obstacles without hit points that reach the bottom are just disabled. HP
                // obstacles stay in place and trigger the continue prompt.
                if (obsCom.Row <= 0)
                {
                    if (Components.MapHitPoint.IsContain(objID))
                    {
                        isRemainOnTable = true;
                    }
                    else
                    {
                        var obsGroup = Components.MapObstacleGroup.Get(objID);
                        obsGroup.DisableObstacle(objID);
                    }
                }

                var obsTrans = Components.MapTransform.Get(objID).Value;

                // The tween runs even for obstacles disabled just above, because the disable check
                // came before them.
                Vector3 desPos = GetObstaclePosition(obsCom.Row, obsCom.Col, obsCom.Width, obsCom.Height, m_Space, m_GridSize, m_ZeroPoint);
                var tween = obsTrans.DOLocalMove(desPos, m_MoveDownEffect.Time)
                    .SetEase(m_MoveDownEffect.EaseType);
                Systems.Tweens.SetTween(objID, tween);

                //Update Text
                if (Components.MapHitPoint.IsContain(objID))
                {
                    var rectText = Components.MapText.Get(objID).Rect;
                    var hpTrans = obsTrans.GetChild(0);
                    // Destination of the HP child: the obstacle's move delta added to the child's
                    // current world position, so the child keeps its offset from the obstacle. An
                    // obstacle at y 5 moving to 4 with its child at 5.2 sends the text to 4.2.
                    var desRect = desPos - obsTrans.position + hpTrans.transform.position;
                    var tweenRect = TweenRectTransformPosition(rectText, desRect, m_Camera);
                    Systems.Tweens.SetTween(rectText.GetInstanceID(), tweenRect);
                }

                //Update Laser
                if (Components.MapLaser.IsContain(objID))
                {
                    var laserComponent = Components.MapLaser.Get(objID);
                    var laserType = laserComponent.Type;
                    if (laserType == LaserType.Horizontal || laserType == LaserType.Both)
                    {
                        // A horizontal beam follows its row and is repositioned at once, without a
                        // tween. A vertical beam keeps its column, so it is left alone.
                        laserComponent.TransH.localPosition = GetObstaclePosition(obsCom.Row, 0, 1, 1, m_Space, m_GridSize, m_ZeroPoint);
                    }
                }
            }

            // The table is emptied and filled again from live obstacles, so no entry from the
            // previous rows survives.
            Components.LevelTable.SetEmptyAll();
            foreach (var objID in arrObjId)
            {
                bool isDisable = Components.MapIsDisable.Get(objID).Value;
                if (isDisable == true)
                    continue;

                var obsCom = Components.MapObstacle.Get(objID);
                int trueCol = Components.LevelTable.ConvertTrueColumn(obsCom.Col);
                Components.LevelTable.SetObjID(objID, obsCom.Row, trueCol, obsCom.Width, obsCom.Height);

                // Obstacles that move from the outside rows into the board are activated here and
                // fade in over the move time.
                CheckObstacleOutside(objID, true);
            }

            if (isRemainOnTable)
            {
                m_EventController.RaiseEvent(GameEvent.SHOW_CONTINUE, this);
            }
        }
        /// <summary>
        /// Hides or shows an obstacle by its row. With 10 rows, rows 9 and up are outside, and the
        /// spawn row 8 is inside.
        /// </summary>
        private void CheckObstacleOutside(int objID, bool isTweenFade = false)
        {
            int objRow = Components.MapObstacle.Get(objID).Row;
            // Outside obstacles take m_IsShowOutsideObstacle as their active state. When that
            // state is false, their HP text is hidden too.
            if (objRow >= m_TotalRow - 1)
            {
                Components.MapIsActive.Get(objID).Value = m_IsShowOutsideObstacle;

                if (m_IsShowOutsideObstacle == false)
                {
                    if (Components.MapHitPoint.IsContain(objID))
                    {
                        Systems.HitPoint.DisableText(objID);
                    }
                }
            }
            else
            {
                IsActiveComponent isActive = Components.MapIsActive.Get(objID);
                // Only obstacles that were inactive are switched back on, so an obstacle that is
                // already active never gets a second fade.
                if (isActive.Value == false)
                {
                    Components.MapIsActive.Get(objID).Value = true;

                    //Enable text if contains
                    if (Components.MapHitPoint.IsContain(objID))
                    {
                        Systems.HitPoint.EnableText(objID);
                    }

                    if (isTweenFade == true)
                    {
                        Systems.Tweens.TweenFadeIn(objID, m_MoveDownEffect.Time, m_MoveDownEffect.EaseType);
                    }
                }
            }

        }
        /// <summary>
        /// Destroys the object and its HP text for every obstacle whose disable flag is set, then
        /// drops all of its components.
        /// </summary>
        private void ClearDisableObstacle()
        {
            var arrObjId = Components.MapObstacle.GetArrayObjID();
            foreach (var objID in arrObjId)
            {
                if (Components.MapIsDisable.Get(objID).Value == true)
                {
                    //Destroy obstacle from map
                    var obsTrans = Components.MapTransform.Get(objID).Value;
                    PrefabHelper.Destroy(obsTrans.gameObject);

                    //Destroy text if contains
                    if (Components.MapHitPoint.IsContain(objID))
                    {
                        var rect = Components.MapText.Get(objID).Rect;
                        PrefabHelper.Destroy(rect.gameObject);
                    }
                    // Components are removed after the objects are destroyed, because the
                    // transform and text are looked up through those components.
                    Components.Remove(objID);
                }
            }
        }

        /// <summary>
        /// Wave 1 never gets a bonus. After that, a bonus appears when the wave is a multiple of
        /// the band's distance: wave 10 in the first band (distance 2) gets one, and wave 29 does
        /// not.
        /// </summary>
        private bool IsNeedSpawnBonus(int waveIndex)
        {
            if (waveIndex <= 1) { return false; }

            BonusSpawnData data;

            if (waveIndex > 1 && waveIndex <= 29)
            {
                data = m_Bonus_01_29;
            }
            else if (waveIndex <= 59)
            {
                data = m_Bonus_30_59;
            }
            else if (waveIndex <= 89)
            {
                data = m_Bonus_60_89;
            }
            else
            {
                data = m_Bonus_90_INF;
            }

            if (waveIndex % data.Distance == 0)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Picks the band by wave number, then draws a count within it. Wave 25 falls in the 21–35
        /// band.
        /// </summary>
        private int GetNumNormalObs(int waveIndex)
        {
            NormalObsSpawnData data;

            if (waveIndex < 6)
            {
                data = m_Normal_01_05;
            }
            else if (waveIndex < 21)
            {
                data = m_Normal_06_20;
            }
            else if (waveIndex < 36)
            {
                data = m_Normal_21_35;
            }
            else if (waveIndex < 46)
            {
                data = m_Normal_36_45;
            }
            else if (waveIndex < 61)
            {
                data = m_Normal_46_60;
            }
            else if (waveIndex < 80)
            {
                data = m_Normal_61_79;
            }
            else
            {
                data = m_Normal_80_INF;
            }

            // The int overload of Random.Range excludes its maximum, so the +1 makes MaxAmount
            // reachable.
            return UnityEngine.Random.Range(data.MinAmount, data.MaxAmount + 1);
        }

        /// <summary>
        /// Chooses which normal obstacles get double hit points. Waves below 10 get none, and other
        /// waves get some only when they are multiples of the band's Distance.
        /// </summary>
        private List<int> GetListDoubleHp(List<int> listNormalObsID, int waveIndex)
        {
            List<int> listDoubleHps = new List<int>();

            if (waveIndex < 10)
            {
                return listDoubleHps;
            }

            DoubleHpSpawnData data;
            if (waveIndex < 30)
            {
                data = m_DoubleHp_10_29;
            }
            else if (waveIndex < 60)
            {
                data = m_DoubleHp_30_59;
            }
            else if (waveIndex < 80)
            {
                data = m_DoubleHp_60_79;
            }
            else
            {
                data = m_DoubleHp_80_INF;
            }

            if (waveIndex % data.Distance == 0)
            {
                // The count is inclusive of MaxAmount. The list needs at least that many entries,
                // or Random.Range(0, 0) returns 0 and indexing the empty list throws.
                int numDoubleHps = UnityEngine.Random.Range(data.MinAmount, data.MaxAmount + 1);
                for (int i = 0; i < numDoubleHps; i++)
                {
                    int normalObjIndex = UnityEngine.Random.Range(0, listNormalObsID.Count);
                    int normalObjID = listNormalObsID[normalObjIndex];
                    listDoubleHps.Add(normalObjID);
                    // Each chosen ID is removed from the caller's list, so no obstacle is picked
                    // twice and that list is shortened in place.
                    listNormalObsID.RemoveAt(normalObjIndex);
                }
            }

            return listDoubleHps;
        }
        /// <summary>
        /// Builds one wave's row. Slots are filled in order (add-ball, optional bonus, normals),
        /// shuffled, and then each filled slot's column, position, beams, HP and table entry are
        /// set from its shuffled index.
        /// </summary>
        private void SpawnNewRow(int waveIndex)
        {
            m_NewRowObsArr = new int[m_TotalColumn];

            List<int> normalObjIDs = new List<int>();

            //1. Spawn AddBall
            m_NewRowObsArr[0] = SpawnAddBall();

            //Spawn Bonus
            int index = 1;
            // When there is a bonus, the normals start at slot 2 instead of slot 1.
            if (IsNeedSpawnBonus(waveIndex))
            {
                m_NewRowObsArr[index] = SpawnBonus();
                index = 2;
            }

            // Slots left at 0 after the normals mark empty columns.
            int numNormalObs = GetNumNormalObs(waveIndex);
            for (int i = 0; i < numNormalObs; i++)
            {
                int normalObjID = SpawnNormalObs();
                m_NewRowObsArr[index + i] = normalObjID;
                normalObjIDs.Add(normalObjID);
            }

            // Double-HP choices are made before the shuffle, but they are stored by instance ID,
            // so the shuffle does not affect them.
            List<int> doubleHpObjIDs = GetListDoubleHp(normalObjIDs, waveIndex);
            m_NewRowObsArr = ShuffleArray(m_NewRowObsArr);

            for (int i = 0; i < m_NewRowObsArr.Length; i++)
            {
                if (m_NewRowObsArr[i] != 0)
                {
                    int obsId = m_NewRowObsArr[i];
                    var obsCom = Components.MapObstacle.Get(obsId);

                    // Each obstacle was spawned at column 0. Its shuffled slot index now sets its
                    // real column.
                    int normalCol = Components.LevelTable.ConvertNormalColumn(i);
                    obsCom.Col = normalCol;

                    //Update Pos
                    var obsTrans = Components.MapTransform.Get(obsId).Value;
                    Vector3 pos = GetObstaclePosition(obsCom.Row, obsCom.Col, obsCom.Width, obsCom.Height, m_Space, m_GridSize, m_ZeroPoint);
                    obsTrans.localPosition = pos;

                    //Update Text Position if contains
                    if (Components.MapHitPoint.IsContain(obsId))
                    {
                        var rectText = Components.MapText.Get(obsId).Rect;
                        var hpTrans = obsTrans.GetChild(0);
                        SetRectTransformPosition(rectText, hpTrans.position, m_Camera);
                    }

                    //Update Laser if contain
                    if (Components.MapLaser.IsContain(obsId))
                    {
                        var laserComponent = Components.MapLaser.Get(obsId);
                        var laserType = laserComponent.Type;
                        if (laserType == LaserType.Horizontal || laserType == LaserType.Both)
                        {
                            laserComponent.TransH.localPosition = GetObstaclePosition(obsCom.Row, 0, 1, 1, m_Space, m_GridSize, m_ZeroPoint);
                        }
                        if (laserType == LaserType.Vertical || laserType == LaserType.Both)
                        {
                            laserComponent.TransV.localPosition = GetObstaclePosition(m_TotalRow / 2, obsCom.Col, 1, 1, m_Space, m_GridSize, m_ZeroPoint);
                        }
                    }

                    //Udpate AddBall if contain
                    if (Components.MapAddBall.IsContain(obsId))
                    {
                        var addBall = Components.MapAddBall.Get(obsId);
                        // The add-ball target x is updated to the obstacle's final column, at the
                        // fixed start height.
                        addBall.DesPos = new Vector3(obsTrans.position.x, m_GamePlayData.StartPosY);
                    }



                    if (Components.MapHitPoint.IsContain(obsId))
                    {
                        // HP equals the wave number, and chosen obstacles then have it overwritten
                        // with double: wave 12 gives 12 or 24.
                        Systems.HitPoint.SetHP(obsId, waveIndex);
                        if (doubleHpObjIDs.Contains(obsId))
                        {
                            Systems.HitPoint.SetHP(obsId, waveIndex * 2);
                        }
                    }

                    // The table uses the slot index directly, while the component holds the
                    // converted column.
                    Components.LevelTable.SetObjID(obsId, obsCom.Row, i, obsCom.Width, obsCom.Height);

                    Systems.Tweens.TweenFadeIn(obsId, m_MoveDownEffect.Time, m_MoveDownEffect.EaseType);
                }
                else
                {
                    // Empty slots are recorded on the spawn row as one-cell gaps.
                    Components.LevelTable.SetNoObj(m_TotalRow - 2, i, 1, 1);
                }
            }
        }
        private int[] ShuffleArray(int[] originArray)
        {
            // Each slot is swapped with itself or a later one: a uniform shuffle.
            for (int i = 0; i < originArray.Length - 1; i++)
            {
                // Random.Range with ints excludes its maximum, so newIndex runs from i to Length -
                // 1.
                var newIndex = UnityEngine.Random.Range(i, originArray.Length);
                var oldValue = originArray[i];
                originArray[i] = originArray[newIndex];
                originArray[newIndex] = oldValue;
            }
            // The array is shuffled in place and the same instance is returned.
            return originArray;
        }
        private int SpawnAddBall()
        {
            // Type 400 falls in the Id < 500 branch of SpawnObstacle, which pairs it with the
            // add-ball effect group.
            return SpawnObsById(400);
        }
        private int SpawnBonus()
        {
            // Bonus IDs 100–102 land in the Id < 200 branch, and 500 lands in the Id < 600 branch.
            var randomIndex = UnityEngine.Random.Range(0, m_IdBonusArr.Length);
            var typeID = m_IdBonusArr[randomIndex];

            return SpawnObsById(typeID);
        }
        private int SpawnNormalObs()
        {
            var randomIndex = UnityEngine.Random.Range(0, m_IdNormalObs.Length);
            var typeID = m_IdNormalObs[randomIndex];

            return SpawnObsById(typeID);
        }
        /// <summary>
        /// Every spawned obstacle starts at the spawn row, column 0. SpawnNewRow then moves it to
        /// its shuffled column.
        /// </summary>
        private int SpawnObsById(int typeId)
        {
            ObstacleData data = new ObstacleData();
            data.Row = m_TotalRow - 2;
            data.Col = 0;
            var typeData = GetObstacleTypeData(typeId);
            return SpawnObstacle(data, typeData);
        }
        /// <summary>
        /// Instantiates a type's prefab, sizes it to its cells, and registers it in the component
        /// maps and groups under its instance ID, which it returns. The prefab must carry a
        /// SpriteRenderer, and a BoxCollider2D when not in Simple draw mode.
        /// </summary>
        private int SpawnObstacle(ObstacleData data, ObstacleTypeData typeData)
        {
            var obj = UnityEngine.Object.Instantiate(typeData.Prefab);
            var spriteRenderer = obj.GetComponent<SpriteRenderer>();
            var sprite = spriteRenderer.sprite;

            // Simple sprites are scaled to fit their cells, taking the object's z rotation into
            // account. Sliced or tiled sprites instead keep a fixed scale and have their sizes set
            // directly.
            if (spriteRenderer.drawMode == SpriteDrawMode.Simple)
            {
                float rotationZ = obj.transform.eulerAngles.z;
                obj.transform.localScale = TransformHelper.GetScaleSpriteFit(sprite, m_GridSize,
                    typeData.Width, typeData.Height, m_Space, rotationZ);
            }
            else
            {
                //Reset box scale
                var boxScale = 0.4f;
                // Sizes are divided by the 0.4 scale, so that scale times size equals the grid
                // fit. A fit of (1.2, 1) becomes a renderer size of (3, 2.5), which shows as (1.2,
                // 1).
                obj.transform.localScale = Vector3.one * boxScale;

                //set box collider size
                var boxObj = obj.GetComponent<BoxCollider2D>();
                var boxSize = TransformHelper.GetSizeGridsFit(m_GridSize, typeData.Width, typeData.Height, m_Space);
                boxObj.size = boxSize * (1 / boxScale);

                //set boxrender size
                spriteRenderer.size = boxSize * (1 / boxScale);

                // Shadowed prefabs must have the shadow renderer at child index 1.
                if (typeData.Shadow.IsContain == true)
                {
                    var shadowRenderer = obj.transform.GetChild(1).GetComponent<SpriteRenderer>();
                    shadowRenderer.size = boxSize * (1 / boxScale);
                }

            }

            // The instance ID is the key for m_DictData and for every component map below.
            int instanceID = obj.GetInstanceID();
            m_DictData[instanceID] = data;
            GameObject txtObj = null;
            GameObject laserHObj = null;
            GameObject laserVObj = null;
            GameObject exploseAObj = null;

            // Starts as the normal group. Laser and explosion settings may change it, and the Id
            // ranges further down may override it.
            IObstacleGroup collisionGroup = Groups.ObstacleNormal;

            //Add default properties
            Components.MapIsDisable.Add(instanceID, new IsDisableComponent(false));
            Components.MapObstacle.Add(instanceID, new ObstacleComponent(data.Row, data.Col, typeData.Width, typeData.Height));
            Components.MapTransform.Add(instanceID, new TransformComponent(obj.transform));
            Components.MapIsActive.Add(instanceID, new IsActiveComponent(obj, true));

            //Add extra component
            if (typeData.HitPoint.IsContain == true)
            {
                // The HP value comes from data.HitPoint, which is still the default for obstacles
                // made through SpawnObsById. SpawnNewRow sets the wave-based HP afterwards.
                txtObj = PrefabHelper.Clone(typeData.HitPoint.HpPrefab);
                Components.MapHitPoint.Add(instanceID, new HitPointComponent(data.HitPoint, typeData.HitPoint.SpriteHp, spriteRenderer));
                Components.MapText.Add(instanceID, new UITextComponent(txtObj));
            }

            if (typeData.Shadow.IsContain == true)
            {
                var shadowRenderer = obj.transform.GetChild(1).GetComponent<SpriteRenderer>();
                var norColor = Color.white;
                Components.MapShadow.Add(instanceID, new ShadowComponent(shadowRenderer, norColor));
            }

            if (typeData.Laser.IsContain == true)
            {
                // Any laser type that is neither Vertical nor Horizontal gets both beams and the
                // combined group.
                var laserType = typeData.Laser.Type;
                if (laserType == LaserType.Vertical)
                {
                    collisionGroup = Groups.ObstacleLaserV;
                    laserVObj = PrefabHelper.CloneTransform(m_LaserEffectConfig.LaserV);
                }
                else if (laserType == LaserType.Horizontal)
                {
                    collisionGroup = Groups.ObstacleLaserH;
                    laserHObj = PrefabHelper.CloneTransform(m_LaserEffectConfig.LaserH);
                }
                else
                {
                    collisionGroup = Groups.ObstacleLaserVH;
                    laserVObj = PrefabHelper.CloneTransform(m_LaserEffectConfig.LaserV);
                    laserHObj = PrefabHelper.CloneTransform(m_LaserEffectConfig.LaserH);
                }
                Components.MapLaser.Add(instanceID, new LaserComponent(laserVObj, laserHObj, laserType));
                Components.MapLaser.Get(instanceID).Scale = obj.transform.localScale;
            }

            if (typeData.Explose.IsContain == true)
            {
                // Vertical, Horizontal and Both reuse the line prefab for their beams. Any other
                // type gets an area effect object.
                var exploseType = typeData.Explose.Type;
                if (exploseType == LaserType.Vertical)
                {
                    collisionGroup = Groups.ObstacleExploseV;
                    laserVObj = PrefabHelper.CloneTransform(typeData.Explose.PrefabLine);
                }
                else if (exploseType == LaserType.Horizontal)
                {
                    collisionGroup = Groups.ObstacleExploseH;
                    laserHObj = PrefabHelper.CloneTransform(typeData.Explose.PrefabLine);
                }
                else if (exploseType == LaserType.Both)
                {
                    collisionGroup = Groups.ObstacleExploseVH;
                    laserVObj = PrefabHelper.CloneTransform(typeData.Explose.PrefabLine);
                    laserHObj = PrefabHelper.CloneTransform(typeData.Explose.PrefabLine);
                }
                else
                {
                    collisionGroup = Groups.ObstacleExploseA;
                    exploseAObj = PrefabHelper.Clone(typeData.Explose.PrefabArea);
                }
                Components.MapExplose.Add(instanceID, new ExploseComponent(laserVObj, laserHObj, exploseAObj, exploseType));
                Components.MapExplose.Get(instanceID).Scale = obj.transform.localScale;
            }

            if (typeData.Rotate.IsContain == true)
            {
                var data_rotate = typeData.Rotate;
                Components.MapRotate.Add(instanceID, new RotateComponent(obj, data_rotate.IsClockwise, data_rotate.Speed));
            }

            if (typeData.StaticObstacle.IsContain == true)
            {
                Components.MapStaticObs.Add(instanceID, new StaticObsComponent(typeData.StaticObstacle.IsGoThrough));
            }

            if (typeData.AddBall.IsContain == true)
            {
                var ballObj = PrefabHelper.Clone(typeData.AddBall.BallPrefab);
                Vector3 desPos = Vector3.zero;
                desPos.x = GetObstaclePosition(data.Row, data.Col, 1, 1, m_Space, m_GridSize, m_ZeroPoint).x;
                desPos.y = m_GamePlayData.StartPosY;
                Components.MapAddBall.Add(instanceID, new AddBallComponent(obj, ballObj, desPos));
            }

            if (typeData.ChangeDirect.IsContain == true)
            {
                // The limits are stored as cosines, so 60° becomes 0.5. Cosine falls from 0° to
                // 180°, so AngleMin gives the larger value.
                float angleMin = Mathf.Cos(typeData.ChangeDirect.AngleMin * Mathf.Deg2Rad);
                float angleMax = Mathf.Cos(typeData.ChangeDirect.AngleMax * Mathf.Deg2Rad);

                Components.MapChangeDirection.Add(instanceID, new ChangeDirectionComponent(1, angleMin, angleMax));
            }

            if (typeData.Sound.IsContain == true)
            {
                Components.MapSound.Add(instanceID, new SoundComponent(typeData.Sound.Audio));
            }

            //Add extend compoent
            if (typeData.Id < 100)
            {
                // Id ranges of 100 decide the group component. Only the 100–199 and 200–299 ranges
                // keep the laser or explosion group chosen above. IDs of 800 or more match no
                // branch, so no group component is added.
                collisionGroup = Groups.ObstacleNormal;
                var hitEffect = Groups.ObstacleHitEffect;
                Components.MapObstacleGroup.Add(instanceID, new ObstacleGroupComponent(collisionGroup, hitEffect));
                hitEffect.OnNewObstacle(instanceID);
            }
            else if (typeData.Id < 200)
            {
                // The 100–199 range pairs the chosen group with the laser effect.
                var laserEffect = Groups.LaserEffect;
                Components.MapObstacleGroup.Add(instanceID, new ObstacleGroupComponent(collisionGroup, laserEffect));
                laserEffect.OnNewObstacle(instanceID);
            }
            else if (typeData.Id < 300)
            {
                var exploseEffect = Groups.ExploseEffect;
                var hitEffect = Groups.ObstacleHitEffect;
                Components.MapObstacleGroup.Add(instanceID, new ObstacleGroupComponent(collisionGroup, hitEffect, exploseEffect));
                exploseEffect.OnNewObstacle(instanceID);
                hitEffect.OnNewObstacle(instanceID);
            }
            else if (typeData.Id < 400)
            {
                collisionGroup = Groups.ObstacleGeneric;
                var hitEffect = Groups.ObstacleHitEffect;
                Components.MapObstacleGroup.Add(instanceID, new ObstacleGroupComponent(collisionGroup, hitEffect));
                hitEffect.OnNewObstacle(instanceID);
            }
            else if (typeData.Id < 500)
            {
                collisionGroup = Groups.ObstacleGeneric;
                var addBallEffect = Groups.AddBallEffect;
                Components.MapObstacleGroup.Add(instanceID, new ObstacleGroupComponent(collisionGroup, addBallEffect));
                addBallEffect.OnNewObstacle(instanceID);
            }

            else if (typeData.Id < 600)
            {
                // The 500–599 range uses the change-direction collision group with the hit effect.
                collisionGroup = Groups.ObstacleChangeDirect;
                var hitEffect = Groups.ObstacleHitEffect;
                Components.MapObstacleGroup.Add(instanceID, new ObstacleGroupComponent(collisionGroup, hitEffect));
            }

            else if (typeData.Id < 700)
            {
                collisionGroup = Groups.ObstacleGeneric;
                Components.MapObstacleGroup.Add(instanceID, new ObstacleGroupComponent(collisionGroup));
            }

            else if (typeData.Id < 800)
            {
                collisionGroup = Groups.ObstacleNormal;
                var hitEffect = Groups.ObstacleHitEffect;
                Components.MapObstacleGroup.Add(instanceID, new ObstacleGroupComponent(collisionGroup, hitEffect));
                hitEffect.OnNewObstacle(instanceID);
            }

            // The table and collision group are set before CheckObstacleOutside and UpdateObstacle
            // run, because both read the component maps.
            int newCol = Components.LevelTable.ConvertTrueColumn(data.Col);
            Components.LevelTable.SetObjID(instanceID, data.Row, newCol, typeData.Width, typeData.Height);
            collisionGroup.OnNewObstacle(instanceID);
            CheckObstacleOutside(instanceID);

            UpdateObstacle(obj, txtObj, laserVObj, laserHObj, exploseAObj, data.Row, data.Col);

            // The idle effect gets the obstacle's fitted world size.
            var size = TransformHelper.GetSizeGridsFit(m_GridSize, typeData.Width, typeData.Height, m_Space);
            Systems.IdleEffect.UpdateSize(instanceID, size);
            return instanceID;
        }


        #region Continue Effect

        /// <summary>
        /// Continue that removes every live hit-point obstacle below row countRowEffect and plays
        /// that many row effects. A count below 1 clears two rows; otherwise it clears as many rows
        /// as there are effect children.
        /// </summary>
        private void ContinueAfterLose(int continueCount)
        {
            int[] hpObjs = Components.MapHitPoint.GetArrayObjID();
            int countRowEffect = m_ContinueEffects.Length;

            // This needs at least two effect children, or the play loop below indexes past
            // m_ContinueEffects.
            if (continueCount < 1)
            {
                countRowEffect = 2;
            }

            for (int i = 0; i < hpObjs.Length; i++)
            {
                int hpObjID = hpObjs[i];
                bool isDisable = Components.MapIsDisable.Get(hpObjID).Value;
                if (isDisable)
                {
                    continue;
                }

                //Destroy
                ObstacleComponent obs = Components.MapObstacle.Get(hpObjID);
                // The bounds check keeps out obstacles that have moved below row 0.
                if (obs.Row >= 0 && obs.Row < countRowEffect)
                {
                    // Removal goes through the obstacle group's explosion-hit handler, called with
                    // 0.
                    Components.MapObstacleGroup.Get(hpObjID).OnExploseHit(0, hpObjID);
                }

            }

            for (int i = 0; i < countRowEffect; i++)
            {
                m_ContinueEffects[i].gameObject.SetActive(true);
                m_ContinueEffects[i].Play();
            }

            // The second and third continues also raise a skill event: lightning on 1, extra balls
            // on 2.
            if (continueCount == 1)
            {
                m_EventController.RaiseEvent(GameEvent.SKILL_LIGHTNING, this);
            }
            if (continueCount == 2)
            {
                m_EventController.RaiseEvent(GameEvent.SKILL_ADD_BALLS, this);
            }
        }

        /// <summary>
        /// Older continue variant with a fixed three rows and no skill event. It needs at least
        /// three effect children.
        /// </summary>
        private void ContinueAfterLoseOld()
        {
            int[] hpObjs = Components.MapHitPoint.GetArrayObjID();
            int countRowEffect = m_ContinueEffects.Length;
            countRowEffect = 3;

            for (int i = 0; i < hpObjs.Length; i++)
            {
                int hpObjID = hpObjs[i];
                bool isDisable = Components.MapIsDisable.Get(hpObjID).Value;
                if (isDisable)
                {
                    continue;
                }

                //Destroy
                ObstacleComponent obs = Components.MapObstacle.Get(hpObjID);
                if (obs.Row >= 0 && obs.Row < countRowEffect)
                {
                    Components.MapObstacleGroup.Get(hpObjID).OnExploseHit(0, hpObjID);
                }

            }

            for (int i = 0; i < countRowEffect; i++)
            {
                m_ContinueEffects[i].gameObject.SetActive(true);
                m_ContinueEffects[i].Play();
            }
        }

        /// <summary>
        /// Tweened version of SetRectTransformPosition. The anchored position eases to the
        /// projected point over the move-down time, while the scale is reset at once.
        /// </summary>
        private Tweener TweenRectTransformPosition(RectTransform rectT, Vector3 worldPos, Camera camera)
        {
            var screenPoint = (Vector2)Camera.main.WorldToScreenPoint(worldPos);
            Vector2 localPoint;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rectT.parent as RectTransform, screenPoint,
                camera, out localPoint);
            var tween = rectT.DOAnchorPos(localPoint, m_MoveDownEffect.Time)
                         .SetEase(m_MoveDownEffect.EaseType);
            rectT.localScale = new Vector3(1, 1, 1);
            return tween;

        }

        /// <summary>
        /// Snaps every live obstacle to its grid cell and places its text and beams to match.
        /// </summary>
        private void ResetObsPosAfterClickContinue()
        {
            var arrObjId = Components.MapObstacle.GetArrayObjID();
            foreach (var objID in arrObjId)
            {
                bool isDisable = Components.MapIsDisable.Get(objID).Value;
                if (isDisable)
                {
                    continue;
                }

                ObstacleComponent obsCom = Components.MapObstacle.Get(objID);

                var obsTrans = Components.MapTransform.Get(objID).Value;
                Vector3 desPos = GetObstaclePosition(obsCom.Row, obsCom.Col, obsCom.Width, obsCom.Height, m_Space, m_GridSize, m_ZeroPoint);
                // This sets the world position, while the other placements set localPosition.
                obsTrans.position = desPos;

                //Update Text
                if (Components.MapHitPoint.IsContain(objID))
                {
                    var rectText = Components.MapText.Get(objID).Rect;
                    var hpTrans = obsTrans.GetChild(0);
                    // Once the obstacle's position equals desPos, the first two terms cancel, and
                    // this reduces to the HP child's current world position.
                    var desRect = desPos - obsTrans.position + hpTrans.transform.position;
                    SetRectTransformPosition(rectText, desRect, m_Camera);
                }

                //Update Laser
                if (Components.MapLaser.IsContain(objID))
                {
                    var laserComponent = Components.MapLaser.Get(objID);
                    var laserType = laserComponent.Type;
                    if (laserType == LaserType.Horizontal || laserType == LaserType.Both)
                    {
                        laserComponent.TransH.localPosition = GetObstaclePosition(obsCom.Row, 0, 1, 1, m_Space, m_GridSize, m_ZeroPoint);
                    }
                }

                //Update Explose
                if (Components.MapExplose.IsContain(objID))
                {
                    var laserComponent = Components.MapExplose.Get(objID);
                    var laserType = laserComponent.Type;
                    if (laserType == LaserType.Horizontal || laserType == LaserType.Both)
                    {
                        laserComponent.TransH.localPosition = GetObstaclePosition(obsCom.Row, 0, 1, 1, m_Space, m_GridSize, m_ZeroPoint);
                    }
                    else if (laserType == LaserType.Around)
                    {
                        // An area explosion effect is placed at the obstacle's own grid position.
                        laserComponent.TransA.localPosition = desPos;
                    }
                }
            }



        }
        #endregion
    }
}
