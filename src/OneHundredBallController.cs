/*
 * Builds and tears down the obstacle grid for the hundred-ball round and settles the round after
 * each turn. On TEST_START_NEW it clears the old obstacles, picks a random level and calls
 * SpawnLevel. SpawnLevel sizes the grid cells from the play-area collider, then calls
 * SpawnObstacle for each entry. SpawnObstacle instantiates the prefab, registers its components
 * and groups under the GameObject's instance ID, and places it through UpdateObstacle. The shared
 * static Components tables, the hole IDs and m_DictData form state that later events read. On
 * TEST_NEXT_TURN the round ends as a win or a game over, depending on the obstacles left.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using ArchonFramework;
namespace DORLAVIA
{
    public class OneHundredBallController : MonoBehaviour,IEventBehaviour,IEventListener
    {
        #region Set Up Map
        [SerializeField] private Camera m_Camera;
        [SerializeField] private Transform m_ParentObj;
        [SerializeField] private Transform m_ParentHP;
        /// <summary>
        /// Rows the visible board is laid out for; the level table may get more rows if an obstacle
        /// reaches past them.
        /// </summary>
        [SerializeField] private int m_TotalRow;
        [SerializeField] private int m_TotalColumn;
        /// <summary>
        /// Gap between cells, as a fraction of one cell; positions multiply it by the grid size.
        /// </summary>
        [SerializeField] private float m_Space;
        /// <summary>
        /// Padding at each side of the board, in cell units, counted twice when the cell size is
        /// worked out.
        /// </summary>
        [SerializeField] private float m_SpaceAtBorder;
        /// <summary>
        /// Its size is the board's world size, and its position plus offset anchors the grid
        /// origin.
        /// </summary>
        [SerializeField] private BoxCollider2D m_PlayArea; //MAP COLLIDER
        /// <summary>
        /// When set, BehaviourStart widens the collider to the camera's visible width before
        /// anything is spawned.
        /// </summary>
        [SerializeField] private bool m_IsScaleFitScreenWidth;
        [SerializeField] private AnchorByPlayArea[] m_AnchorsPlayArea;
        [SerializeField] private ListLevelBalls100 m_ListLevels;
        public LevelData CurrentLevel;
        LevelData m_LevelData;
        bool m_IsShowOutsideObstacle;
        /// <summary>
        /// Level entry for each spawned obstacle, keyed by GameObject instance ID; UpdateObstacle
        /// reads it back.
        /// </summary>
        private Dictionary<int, ObstacleData> m_DictData = new Dictionary<int, ObstacleData>();
        /// <summary>
        /// Obstacle types keyed by their Id, filled lazily by ReloadData on the first SpawnLevel.
        /// </summary>
        private Dictionary<int, ObstacleTypeData> m_ObstacleTypes = new Dictionary<int, ObstacleTypeData>();
        /// <summary>
        /// -1 means the A/B value has not been read yet, so ReloadData asks the service only once.
        /// </summary>
        private int m_ABTestArt = -1;
        /// <summary>
        /// World size of one cell, recomputed on each SpawnLevel.
        /// </summary>
        Vector2 m_GridSize;
        private EventController m_EventController;
        /// <summary>
        /// Grid origin: the world point at the centre of row 0, taken from the play area.
        /// </summary>
        private Vector3 m_ZeroPoint;

        private List<int> listPosStaticObs;
        [SerializeField]
        private GamePlayData m_GamePlayData;
        #endregion
        #region Effect
        [Header("Config Effect")]
        [SerializeField] private ObsHitEffectConfig m_HitEffectConfig;
        [SerializeField] private LaserEffectConfig m_LaserEffectConfig;
        [SerializeField] private EffectConfig m_EffectConfig;
        /// <summary>
        /// Instance ID of the last black hole spawned; 0 means none this level, and TEST_START_NEW
        /// resets it.
        /// </summary>
        private int blackHoleObjID;
        /// <summary>
        /// Same as the black hole ID for the white hole; a nonzero value makes SpawnLevel pair the
        /// two holes.
        /// </summary>
        private int whiteHoleObjID;

        #endregion
        #region Behaviour
        /// <summary>
        /// Handles the round's life cycle events: start, end of turn, continue after a loss, and
        /// return to the menu.
        /// </summary>
        public void OnEventRaise(GameEvent gameEvent, System.Object sender, params System.Object[] param)
        {
            switch (gameEvent)
            {
                // Puts both the component store and the hit point system into hundred-ball mode
                // before anything spawns. It also forgets the previous holes, so a level without
                // holes skips the pairing step.
                case GameEvent.TEST_START_NEW:
                    Components.GameMode = Mode.OneHundred;
                    Systems.HitPoint.GameMode = Mode.OneHundred;
                    blackHoleObjID = 0;
                    whiteHoleObjID = 0;
                    ClearOldObstacle();
                    // A new random level is drawn for every start, with no check against the last
                    // one.
                    CurrentLevel = m_ListLevels.GetRandom();
                    SpawnLevel(CurrentLevel);
                    m_EventController.RaiseEvent(GameEvent.LOG_PLAY, Mode.OneHundred, 0);
                    break;
                // A single turn decides the round: no obstacles left means a win, any left means
                // game over. Both branches clear the board first.
                case GameEvent.TEST_NEXT_TURN:
                    if (Systems.HitPoint.GetCountObstacleRemain() == 0)
                    {
                        ClearOldObstacle();
                        m_EventController.RaiseEvent(GameEvent.TEST_WIN, this);
                    }
                    else
                    {
                        ClearOldObstacle();
                        m_EventController.RaiseEvent(GameEvent.TEST_GAME_OVER, this, null);
                    }

                    break;
                // Removes the obstacles in the three lowest rows so the player can go on.
                case GameEvent.SHOW_CONTINUE:
                    ContinueAfterLose();
                    break;
                case GameEvent.CLICK_MENU:
                    ClearOldObstacle();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Setup called once by the event controller; later events rely on m_EventController and on
        /// the configured effect groups.
        /// </summary>
        public void BehaviourStart(EventController eventController)
        {
            m_EventController = eventController;
            // Scaling must happen before any SpawnLevel, because the cell size is derived from the
            // collider size.
            if (m_IsScaleFitScreenWidth)
            {
                ScalePlayAreaFitScreenWidth();
            }
            // Casts the shared effect groups to their concrete types and hands each one its
            // serialized config.
            HitEffectGroup hitEffectGroup = (HitEffectGroup)Groups.ObstacleHitEffect;
            hitEffectGroup.SetConfig(m_HitEffectConfig);
            LaserEffectGroup laserEffectGroup = (LaserEffectGroup)Groups.LaserEffect;
            laserEffectGroup.SetConfig(m_LaserEffectConfig);
            ExploseEffectGroup exploseEffectGroup = (ExploseEffectGroup)Groups.ExploseEffect;
            exploseEffectGroup.SetConfig(m_LaserEffectConfig);
            listPosStaticObs=new List<int>();
        }

        public void BehaviourUpdate() { }

        public void BehaviourFixedUpdate(float deltaTime) { }
        #endregion

        #region Main Behaviour
        /// <summary>
        /// Fills m_ObstacleTypes from Resources, choosing one of two obstacle art sets by the A/B
        /// value.
        /// </summary>
        private void ReloadData()
        {
            if (m_ABTestArt < 0)
            {
                m_ABTestArt = ServicesManager.ABTest().GetValue("ABTestArt");
            }

            ObstacleTypeData[] resources;
            // An A/B value of 0 loads the first art folder; any other value, including a failed
            // read, loads the second.
            if (m_ABTestArt == 0)
            {
                Debug.Log("Load obstype 1");
                resources = Resources.LoadAll<ObstacleTypeData>("ObstacleType-2/ObsType1");
            }
            else
            {
                Debug.Log("Load obstype 2");
                resources = Resources.LoadAll<ObstacleTypeData>("ObstacleType-2/ObsType2");
            }
            

            // Clears the dictionary first, so a reload never mixes the two sets; a repeated Id
            // keeps the last asset loaded.
            m_ObstacleTypes.Clear();

            for (int i = 0; i < resources.Length; i++)
            {
                m_ObstacleTypes[resources[i].Id] = resources[i];
            }
        }

        /// <summary>
        /// Lays out one level: it validates inputs, derives the cell size and grid origin, sizes
        /// the level table, spawns each obstacle, then links any holes.
        /// </summary>
        public void SpawnLevel(LevelData levelData)
        {
            m_LevelData = levelData;

            // A null level or a missing parent logs an error and spawns nothing; the old obstacles
            // stay cleared.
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

            // Types load only once; after that, switching the A/B art needs m_ObstacleTypes to be
            // emptied.
            if (m_ObstacleTypes.Count == 0)
            {
                ReloadData();
            }

            float w = m_PlayArea.size.x;
            float h = m_PlayArea.size.y;
            // Board length in cell units, counting the cells, the gaps between them and the border
            // on both sides. For example, 7 columns with space 0.1 and border 0.2 give 7 + 0.6 +
            // 0.4 = 8.0, so a 10-unit-wide area makes cells 1.25 wide.
            float realRow = m_TotalRow + (m_TotalRow - 1) * m_Space+ m_SpaceAtBorder* 2;
            float realColumn = m_TotalColumn + (m_TotalColumn - 1) * m_Space + m_SpaceAtBorder* 2;

            m_GridSize = new Vector2(w / realColumn, h / realRow);
            // Builds the grid origin as the bottom edge of the play area collider, then lifts it
            // by half a cell so row 0 sits centred in the bottom cell.
            m_ZeroPoint= m_PlayArea.transform.position+ (Vector3)m_PlayArea.offset;
            // Only y is moved; x stays at the collider's centre, and positions built from this
            // point become local positions under m_ParentObj.
            m_ZeroPoint.y -= m_PlayArea.size.y*0.5f;
            m_ZeroPoint.y += m_GridSize.y*0.5f;

            ObstacleData[] datas = m_LevelData.ObsData;
            int maxRow = 0;

            // Finds the last row any obstacle reaches, counting multi-row obstacles by their
            // height. An unknown TypeID is left out, as the spawn below skips it.
            for (int i = 0; i < datas.Length; i++)
            {
                ObstacleData data = datas[i];
                ObstacleTypeData t = GetObstacleTypeData(data.TypeID);
                if (t != null && data.Row + t.Height - 1 > maxRow)
                {
                    maxRow = data.Row + t.Height - 1;
                }
            }

            // The table keeps at least the configured row count. For example, 9 rows and an
            // obstacle at row 8 with height 2 give maxRow 9, so the table has 10 rows.
            maxRow = Mathf.Max(m_TotalRow - 1, maxRow);
            Components.LevelTable = new LevelTableComponent(maxRow + 1, m_TotalColumn);
            // Spawn order follows the level data order, and the index is passed along only for
            // reference.
            for (int i = 0; i < datas.Length; i++)
            {
                ObstacleData data = datas[i];
                ObstacleTypeData typeData = GetObstacleTypeData(data.TypeID);

                if (typeData != null)
                {
                    SpawnObstacle(data, typeData, i);
                }
            }

            // Runs only when a white hole was spawned. Each hole gets a HoleComponent holding both
            // transforms, with the bool marking the black one, and a particle effect placed on it.
            if (whiteHoleObjID != 0)
            {
                Transform whiteT = Components.MapTransform.Get(whiteHoleObjID).Value;
                Transform blackT = Components.MapTransform.Get(blackHoleObjID).Value;
                Components.MapHole.Add(whiteHoleObjID,new HoleComponent(false,whiteT,blackT));
                Components.MapHole.Add(blackHoleObjID,new HoleComponent(true,whiteT,blackT));
                // The effect clones are stored on the hole components, so whatever clears the
                // holes can reach them.
                GameObject goBlack = PrefabHelper.Clone(m_EffectConfig.BlackHole);
                goBlack.transform.position = blackT.position;
                Components.MapHole.Get(blackHoleObjID).ObjFX = goBlack;

                GameObject goWhite = PrefabHelper.Clone(m_EffectConfig.WhiteHole);
                goWhite.transform.position = whiteT.position;
                Components.MapHole.Get(whiteHoleObjID).ObjFX = goWhite;
                goBlack.GetComponent<ParticleSystem>().Play();
                goWhite.GetComponent<ParticleSystem>().Play();
            }
        }

        /// <summary>
        /// Places an already-registered obstacle and its helper objects on the grid; it must run
        /// after m_DictData holds the object's entry.
        /// </summary>
        public void UpdateObstacle(GameObject obj, GameObject hpObj, GameObject laserV, GameObject laserH,GameObject exploseA, int row, int col)
        {
            ObstacleData data = m_DictData[obj.GetInstanceID()];

            ObstacleTypeData t = GetObstacleTypeData(data.TypeID);

            obj.name = t.name + " (" + data.Row + ", " + data.Col + ")";

            obj.transform.SetParent(m_ParentObj);
            // Multi-cell obstacles are centred across all of their cells; see GetObstaclePosition.
            obj.transform.localPosition = GetObstaclePosition(data.Row, data.Col, t.Width, t.Height, m_Space, m_GridSize, m_ZeroPoint);

            // The vertical laser sits in the obstacle's column at the middle row, using integer
            // division, so 9 rows give row 4.
            Vector3 posLaserV =
                GetObstaclePosition(m_TotalRow/2, data.Col, 1, 1, m_Space, m_GridSize, m_ZeroPoint);

            // The horizontal laser sits in the obstacle's row at column 0.
            Vector3 posLaserH = GetObstaclePosition(data.Row, 0, 1, 1, m_Space, m_GridSize, m_ZeroPoint);

            // The HP label is a UI element. It moves under m_ParentHP and is placed on screen over
            // the obstacle's first child.
            if (hpObj != null)
            {
                RectTransform hpT = hpObj.GetComponent<RectTransform>();
                Transform childObj = obj.transform.GetChild(0);
                hpT.SetParent(m_ParentHP);
                SetRectTransformPosition(hpT, childObj.position, m_Camera);
            }

            if (laserV != null)
            {

                // Lasers and area explosions start hidden and are parented beside the obstacle;
                // other code shows them when they fire.
                laserV.SetActive(false);
                laserV.transform.SetParent(m_ParentObj);
                laserV.transform.localPosition = posLaserV;
            }

            if (laserH != null)
            {
                laserH.SetActive(false);
                laserH.transform.SetParent(m_ParentObj);
                laserH.transform.localPosition = posLaserH;
            }

            if (exploseA != null)
            {
                exploseA.SetActive(false);
                exploseA.transform.SetParent(m_ParentObj);
                exploseA.transform.localPosition = obj.transform.localPosition;
            }
            // The idle effect is told the obstacle's final world position, so this runs after all
            // placement.
            Systems.IdleEffect.UpdatePosition(obj.GetInstanceID(),obj.transform.position);
        }
        #endregion

        #region Obj handle
        void ClearOldObstacle()
        {
            Systems.Disable.ClearAllObstacle();
        }
        #endregion
        /// <summary>
        /// Keeps the collider's aspect ratio while setting its width to the camera's visible width.
        /// For example, orthographic size 5 and aspect 0.5625 give a width of 5.625.
        /// </summary>
        void ScalePlayAreaFitScreenWidth()
        {
            float screenWidth = m_Camera.orthographicSize * m_Camera.aspect * 2;
            Vector2 size = m_PlayArea.size;
            float ratio = size.y / size.x;
            size.x = screenWidth;
            size.y = screenWidth * ratio;
            m_PlayArea.size = size;

            // The anchors are refreshed after resizing so they follow the new bounds.
            for (int i = 0; i < m_AnchorsPlayArea.Length; i++)
            {
                m_AnchorsPlayArea[i].UpdatePlayArea();
            }
        }
        #region Util


        /// <summary>
        /// Creates one obstacle and registers every component its type asks for under the new
        /// instance ID. It then chooses its behaviour and effect groups, writes it into the level
        /// table and positions it.
        /// </summary>
        private void SpawnObstacle(ObstacleData data, ObstacleTypeData typeData, int index)
        {
            GameObject obj = Instantiate(typeData.Prefab);
            SpriteRenderer sp = obj.GetComponent<SpriteRenderer>();
            Sprite sprite = sp.sprite;

            // Simple sprites are fitted by scale, which accounts for the z rotation. Sliced or
            // tiled sprites keep a fixed 0.4 scale and are resized instead.
            if (sp.drawMode == SpriteDrawMode.Simple)
            {
                float angle = obj.transform.eulerAngles.z;
                obj.transform.localScale = TransformHelper.GetScaleSpriteFit(sprite, m_GridSize, typeData.Width, typeData.Height, m_Space,angle);
            }
            else
            {
                float minScale = 0.4f;
                obj.transform.localScale = Vector3.one * minScale;
                BoxCollider2D box = obj.GetComponent<BoxCollider2D>();
                Vector3 size = TransformHelper.GetSizeGridsFit(m_GridSize, typeData.Width, typeData.Height, m_Space);
                // The size is divided by the 0.4 scale so the world size still fits the cells. For
                // example, a 2.5-unit fit gives a size of 6.25, which shows as 2.5.
                box.size = size * (1 / minScale);
                sp.size = size * (1 / minScale);

                // The shadow is expected as child 1 of the prefab and is resized to match.
                if (typeData.Shadow.IsContain)
                {
                    SpriteRenderer shadowRenderer = obj.transform.GetChild(1).GetComponent<SpriteRenderer>();
                    shadowRenderer.size = size * (1 / minScale);
                }
            }

            // Every component table below is keyed by this instance ID.
            int id = obj.GetInstanceID();
            m_DictData[id] = data;

            GameObject objHitPoint = null;
            GameObject objLaserV = null;
            GameObject objLaserH = null;
            GameObject objExploseA = null;

            // Starts as the normal group. The laser, explode and hole sections may replace it, and
            // the Id range block further down may replace it again.
            IObstacleGroup group = Groups.ObstacleNormal;
            
            
            //set component
            Components.MapIsDisable.Add(id,new IsDisableComponent(false));
            // Row, column and size in cells are kept for later checks such as ContinueAfterLose.
            Components.MapObstacle.Add(id, new ObstacleComponent(data.Row, data.Col, typeData.Width, typeData.Height));
            Components.MapTransform.Add(id, new TransformComponent(obj.transform));
            Components.MapIsActive.Add(id, new IsActiveComponent(obj, true));
            //component execute
            if (typeData.HitPoint.IsContain)
            {
                // The HP label is cloned here but positioned only in UpdateObstacle.
                objHitPoint = PrefabHelper.Clone(typeData.HitPoint.HpPrefab);
                Components.MapHitPoint.Add(id, new HitPointComponent(data.HitPoint, typeData.HitPoint.SpriteHp, sp));
                Components.MapText.Add(id, new UITextComponent(objHitPoint));
            }
            //shadow
            if (typeData.Shadow.IsContain)
            {
                SpriteRenderer sprShadow = obj.transform.GetChild(1).GetComponent<SpriteRenderer>();
                Color color = Color.white;
                Components.MapShadow.Add(id, new ShadowComponent(sprShadow, color));
            }
            //laser
            if (typeData.Laser.IsContain)
            {
                // A laser type other than vertical or horizontal gets both lines and the combined
                // group.
                LaserType type = typeData.Laser.Type;
                if (type == LaserType.Vertical)
                {
                    group = Groups.ObstacleLaserV;
                    objLaserV = PrefabHelper.Clone(typeData.Laser.LaserPrefab);
                }
                else if (type == LaserType.Horizontal)
                {
                    group = Groups.ObstacleLaserH;
                    objLaserH = PrefabHelper.Clone(typeData.Laser.LaserPrefab);
                }
                else
                {
                    group = Groups.ObstacleLaserVH;
                    objLaserV = PrefabHelper.Clone(typeData.Laser.LaserPrefab);
                    objLaserH = PrefabHelper.Clone(typeData.Laser.LaserPrefab);
                }

                Components.MapLaser.Add(id, new LaserComponent(objLaserV, objLaserH, type));
                // The laser remembers the obstacle's scale, taken after the sprite fitting above.
                Components.MapLaser.Get(id).Scale = obj.transform.localScale;
            }
            //explose
            if (typeData.Explose.IsContain)
            {
                // The explode type reuses LaserType. Vertical, horizontal and both create line
                // objects; any other value creates an area explosion instead.
                LaserType type = typeData.Explose.Type;
                if (type == LaserType.Vertical)
                {
                    group = Groups.ObstacleExploseV;
                    objLaserV = PrefabHelper.Clone(typeData.Explose.PrefabLine);
                }
                else if (type == LaserType.Horizontal)
                {
                    group = Groups.ObstacleExploseH;
                    objLaserH = PrefabHelper.Clone(typeData.Explose.PrefabLine);
                }
                else if (type == LaserType.Both)
                {
                    group = Groups.ObstacleExploseVH;
                    objLaserV = PrefabHelper.Clone(typeData.Explose.PrefabLine);
                    objLaserH = PrefabHelper.Clone(typeData.Explose.PrefabLine);
                }
                else
                {
                    group = Groups.ObstacleExploseA;
                    objExploseA = PrefabHelper.Clone(typeData.Explose.PrefabArea);
                }

                // The line objects go through the same laser variables, so UpdateObstacle
                // positions them just like lasers.
                Components.MapExplose.Add(id, new ExploseComponent(objLaserV, objLaserH,objExploseA,type));
                Components.MapExplose.Get(id).Scale = obj.transform.localScale;
            }

            // Rotating obstacles keep a reference to the GameObject plus their direction and
            // speed.
            if (typeData.Rotate.IsContain)
            {
                RotateData rd = typeData.Rotate;
                Components.MapRotate.Add(id, new RotateComponent(obj,rd.IsClockwise,rd.Speed));
            }

            if (typeData.StaticObstacle.IsContain)
            {
                Components.MapStaticObs.Add(id,new StaticObsComponent(typeData.StaticObstacle.IsGoThrough));
            }

            // The extra ball ends in the obstacle's column, at the starting height from the
            // gameplay data.
            if (typeData.AddBall.IsContain)
            {
                GameObject ballObj = PrefabHelper.Clone(typeData.AddBall.BallPrefab);
                Vector3 ballEndPos = Vector3.zero;
                ballEndPos.x = GetObstaclePosition(data.Row, data.Col, 1, 1, m_Space, m_GridSize,m_ZeroPoint).x;
                ballEndPos.y = m_GamePlayData.StartPosY;

                Components.MapAddBall.Add(id, new AddBallComponent(obj, ballObj, ballEndPos));
            }

            if (typeData.ChangeDirect.IsContain)
            {
                // Angle limits are stored as cosines, so other code can compare them with dot
                // products instead of angles.
                float cosMin = Mathf.Cos(typeData.ChangeDirect.AngleMin*Mathf.Deg2Rad);
                float cosMax = Mathf.Cos(typeData.ChangeDirect.AngleMax * Mathf.Deg2Rad);
                Components.MapChangeDirection.Add(id, new ChangeDirectionComponent(1, cosMin, cosMax));
            }

            if (typeData.Hole.IsContain)
            {
                // Records the hole's ID for pairing in SpawnLevel; a second hole of the same
                // colour replaces the first.
                if (typeData.Hole.IsBlackHole)
                {
                    blackHoleObjID = id;
                    group = Groups.BlackHole;
                }
                else
                {
                    whiteHoleObjID = id;
                    group = Groups.ObstacleGeneric;
                }

                // A hole gets a group entry here, and the Id range block may then add another for
                // the same ID.
                Components.MapObstacleGroup.Add(id, new ObstacleGroupComponent(group));
            }

            if (typeData.Sound.IsContain)
            {
                Components.MapSound.Add(id,new SoundComponent(typeData.Sound.Audio));
            }
            //add to group
            if (typeData.Id < 100)
            {
                // The type Id's hundreds digit picks the final group and effect group. For
                // example, Id 150 keeps the laser group set above and adds the laser effect, while
                // Id 250 keeps the explode group and gets both hit and explode effects.
                group = Groups.ObstacleNormal;
                IObstacleGroup groupEffect = Groups.ObstacleHitEffect;
                Components.MapObstacleGroup.Add(id, new ObstacleGroupComponent(group, groupEffect));
                groupEffect.OnNewObstacle(id);
            }
            else if (typeData.Id < 200)
            {
                // Ids from 100 to 199 keep whichever group the earlier sections chose.
                IObstacleGroup groupEffect = Groups.LaserEffect;
                Components.MapObstacleGroup.Add(id, new ObstacleGroupComponent(group, groupEffect));
                groupEffect.OnNewObstacle(id);
            }
            else if (typeData.Id < 300)
            {
                IObstacleGroup groupExplose = Groups.ExploseEffect;
                IObstacleGroup groupHitEffect = Groups.ObstacleHitEffect;
                Components.MapObstacleGroup.Add(id, new ObstacleGroupComponent(group, groupHitEffect, groupExplose));
                groupExplose.OnNewObstacle(id);
                groupHitEffect.OnNewObstacle(id);
            }
            else if (typeData.Id < 400)
            {
                group = Groups.ObstacleGeneric;
                IObstacleGroup groupEffect = Groups.ObstacleHitEffect;
                Components.MapObstacleGroup.Add(id, new ObstacleGroupComponent(group, groupEffect));
                groupEffect.OnNewObstacle(id);
            }
            else if (typeData.Id < 500)
            {
                group = Groups.ObstacleGeneric;
                IObstacleGroup groupEffect = Groups.AddBallEffect;
                Components.MapObstacleGroup.Add(id, new ObstacleGroupComponent(group, groupEffect));
                groupEffect.OnNewObstacle(id);
            }
            else if (typeData.Id < 600)
            {
                // Ids from 500 to 599 register the hit effect group in the component but do not
                // call its OnNewObstacle.
                group = Groups.ObstacleChangeDirect;
                IObstacleGroup groupEffect = Groups.ObstacleHitEffect;
                Components.MapObstacleGroup.Add(id, new ObstacleGroupComponent(group, groupEffect));
            }
            else if (typeData.Id < 700)
            {
                group = Groups.ObstacleGeneric;
                Components.MapObstacleGroup.Add(id, new ObstacleGroupComponent(group));
            }
            else if (typeData.Id < 800)
            {
                group = Groups.ObstacleNormal;
                IObstacleGroup groupEffect = Groups.ObstacleHitEffect;
                Components.MapObstacleGroup.Add(id, new ObstacleGroupComponent(group, groupEffect));
                groupEffect.OnNewObstacle(id);
            }

            // The level's column is converted to the table's own column before the obstacle's
            // cells are marked.
            int trueCol = Components.LevelTable.ConvertTrueColumn(data.Col);
            // ReSharper disable once PossibleNullReferenceException
            Components.LevelTable.SetObjID(id, data.Row, trueCol,typeData.Width,typeData.Height);
            // Called once with whichever group ended up chosen. Types with Id 800 or more still
            // reach this, with the group from the sections above.
            group.OnNewObstacle(id);
            // Positioning runs last because it reads m_DictData and needs the scale set above.
            UpdateObstacle(obj, objHitPoint, objLaserV, objLaserH,objExploseA, data.Row, data.Col);
            
            // The idle effect gets the unscaled fitted size of the obstacle's cells.
            Vector3 idleSize = TransformHelper.GetSizeGridsFit(m_GridSize, typeData.Width, typeData.Height, m_Space);
            Systems.IdleEffect.UpdateSize(id,idleSize);
        }

        /// <summary>
        /// Obstacles on or above the last configured row are shown only if m_IsShowOutsideObstacle
        /// is set, with their HP text hidden too. Lower obstacles are always activated.
        /// </summary>
        private void CheckObstacleOutside(int objID)
        {
            int row = Components.MapObstacle.Get(objID).Row;
            if (row >= m_TotalRow - 1)
            {
                Components.MapIsActive.Get(objID).Value = m_IsShowOutsideObstacle;
                if (!m_IsShowOutsideObstacle)
                {
                    if (Components.MapHitPoint.IsContain(objID))
                    {
                        Systems.HitPoint.DisableText(objID);
                    }
                }
            }
            else
            {
                Components.MapIsActive.Get(objID).Value = true;
                if (Components.MapHitPoint.IsContain(objID))
                {
                    Systems.HitPoint.EnableText(objID);
                }
            }
        }

        /// <summary>
        /// Unknown IDs log an error and return null, which SpawnLevel uses to skip that entry.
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
        #endregion

        #region Get position Obstacle


        /// <summary>
        /// Returns the centre of a block of cells whose lower-left cell is (row, col). For example,
        /// width 2, space 0.1, cell width 1 and col 3 give an actual width of 2.1, so x = 3 + 0.55
        /// + 0.3 = 3.85 from the origin.
        /// </summary>
        private Vector3 GetObstaclePosition(int row, int col, int width, int height, float space,Vector2 gridSize, Vector2 offSet)
        {
            // The block's extent in cell units, including the gaps inside it.
            float actualWidth = width + (width - 1) * space;
            float actualHeight = height + (height - 1) * space;

            float x = offSet.x + col * gridSize.x + (actualWidth - 1) * gridSize.x * 0.5f;
            // Adds the gaps before this column; at column 0 there are none.
            if (col != 0)
            {
                x += col * space*gridSize.x; 
            }

            float y = offSet.y + row * gridSize.y + (actualHeight - 1) * gridSize.y * 0.5f;
            if (row != 0)
            {
                y += row * space*gridSize.y;
            }
            return new Vector3(x, y, 0);
        }

        /// <summary>
        /// Scale that stretches the sprite's bounds to cover width × height cells, including the
        /// inner gaps.
        /// </summary>
        private Vector3 GetScaleSpriteFit(Sprite sprite,Vector2 gridSize , int width, int height, float space)
        {
            float w = width * gridSize.x + (width - 1) * space * gridSize.x;
            float h = height * gridSize.y + (height - 1) * space * gridSize.y;

            float scaleX = 1.0f * w / sprite.bounds.size.x;
            float scaleY = 1.0f * h / sprite.bounds.size.y;
            return new Vector3(scaleX, scaleY, 1);
        }

        /// <summary>
        /// Moves a UI rect over a world point: it projects the point to the screen with
        /// Camera.main, then converts that into the parent rect's local space with the given
        /// camera.
        /// </summary>
        private void SetRectTransformPosition(RectTransform rectT, Vector3 worldPos, Camera camera)
        {
            Vector2 screenPos = Camera.main.WorldToScreenPoint(worldPos);
            Vector2 localPos;
            // The parent must be a RectTransform for the conversion.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rectT.parent as RectTransform, screenPos, camera,out localPos);
            rectT.anchoredPosition = localPos;
            // Resets the scale to 1, since it may change when the rect is reparented.
            rectT.localScale = new Vector3(1, 1, 1);
        }
        #endregion

        /// <summary>
        /// Packs a cell into one int. For example, row 3 and column 45 give 3045, which stays
        /// distinct only while the column is below 1000.
        /// </summary>
        private int Encode(int row,int col)
        {
            return row*1000 + col;
        }
        #region ContinueAfterLose

        /// <summary>
        /// Gives the player another chance by disabling every obstacle with hit points that is
        /// still enabled and lies in rows 0 to 2, through each obstacle's own group.
        /// </summary>
        private void ContinueAfterLose()
        {
            // Only obstacles with hit points are considered, so other obstacles in those rows
            // stay.
            int[] arr = Components.MapHitPoint.GetArrayObjID();
            for (int i = 0; i < arr.Length; i++)
            {
                int id = arr[i];
                bool isDisable = Components.MapIsDisable.Get(id).Value;
                if (isDisable) continue;
                ObstacleComponent posOb = Components.MapObstacle.Get(id);
                if (posOb.Row >= 0 && posOb.Row < 3)
                {
                    Components.MapObstacleGroup.Get(id).DisableObstacle(id);
                }
            }
        }
        #endregion
    }
}
