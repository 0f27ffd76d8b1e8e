/*
 * Applies the three in-game skills (lightning damage, extra balls and undo of the last shot) to
 * the component maps, and tracks which skills are allowed at each point of a turn. A shot takes a
 * snapshot of hit points, disabled state, laser state and add-ball activation into parallel
 * arrays, then switches the flags so only undo is allowed. An undo, a new game or a new turn
 * switches them back. Undo restores by position, pairing snapshot entry i with entry i of each
 * map's current ID array. The play-mode events record the mode, which decides whether clearing the
 * board with lightning raises a win.
 */
using static DORLAVIA.Components;
using DG.Tweening;
using UnityEngine;

namespace DORLAVIA
{
    public class SkillController : MonoBehaviour, IEventListener, IEventBehaviour
    {
        [SerializeField] private SkillData m_SkillData;
        [SerializeField] private BallData m_BallData;
        [SerializeField] private UserData m_UserData;
        private EventController m_EventController;
        
        /// <summary>
        /// Skill gates: lightning and add-balls are allowed between shots, and undo only after a
        /// shot.
        /// </summary>
        private bool m_IsCanLightning;
        private bool m_IsCanAddBalls;
        private bool m_IsCanUndo;

        /// <summary>
        /// Snapshot arrays hold one entry per object ID in the matching map, in the order
        /// GetArrayObjID returns them.
        /// </summary>
        private int[] m_UndoHitPoint;
        private bool[] m_UndoDisable;
        private bool[] m_UndoLaser;
        private bool[] m_UndoAddBall;

        private Mode m_Mode;

        public void OnEventRaise(GameEvent gameEvent, object sender, params object[] param)
        {
            switch (gameEvent)
            {
                case GameEvent.SKILL_ADD_BALLS:
                    OnSkillAddBalls();
                    break;
                case GameEvent.SKILL_LIGHTNING:
                    OnSkillLightning();
                    break;
                // The flags are reset whether or not the undo ran, so a second undo in the same
                // turn does nothing.
                case GameEvent.SKILL_UNDO_SHOT:
                    OnSkillUndoShot();

                    m_IsCanLightning = true;
                    m_IsCanAddBalls = true;
                    m_IsCanUndo = false;
                    break;


                // A new turn drops any balls added by the skill, so the bonus lasts for one shot
                // only.
                case GameEvent.TEST_NEXT_TURN:
                    ResetAddBalls();

                    m_IsCanLightning = true;
                    m_IsCanAddBalls = true;
                    m_IsCanUndo = false;
                    break;
                case GameEvent.TEST_START_NEW:
                    SetUpUndo();

                    m_IsCanLightning = true;
                    m_IsCanAddBalls = true;
                    m_IsCanUndo = false;
                    break;
                // Sizes the snapshot arrays before filling them, then locks lightning and
                // add-balls until the shot is undone or a new turn starts.
                case GameEvent.TEST_SHOT_BALL:
                    SetUpUndo();
                    SaveUndoData();                    

                    m_IsCanLightning = false;
                    m_IsCanAddBalls = false;
                    m_IsCanUndo = true;
                    break;
                case GameEvent.CLICK_PLAY_CLASSIC:
                    m_Mode = Mode.Classic;
                    break;
                case GameEvent.CLICK_PLAY_LEVEL:
                    m_Mode = Mode.Level;
                    break;
                case GameEvent.CLICK_PLAY_100:
                    m_Mode = Mode.OneHundred;
                    break;
                default:
                    break;
            }
        }
        public void BehaviourStart(EventController eventController)
        {
            m_EventController = eventController;
            // Cleared at start so that no skill balls carry over from stored ball data.
            m_BallData.NumberBallsSkill = 0;
        }
        public void BehaviourFixedUpdate(float deltaTime)
        {

        }
        public void BehaviourUpdate()
        {
        }

        /// <summary>
        /// Only the ball data is kept; the line-preview argument is not stored.
        /// </summary>
        public void SetModeData(BallData ballData, BallLinePreviewData ballLineData)
        {
            this.m_BallData = ballData;
        }

        /// <summary>
        /// An array is reallocated only when its map's object count has changed, so a board with
        /// the same count reuses the old arrays.
        /// </summary>
        private void SetUpUndo()
        {
            this.m_UndoHitPoint = CheckInit(this.m_UndoHitPoint, MapHitPoint.GetArrayObjID().Length);
            this.m_UndoDisable = CheckInit(this.m_UndoDisable, MapIsDisable.GetArrayObjID().Length);
            this.m_UndoLaser = CheckInit(this.m_UndoLaser, MapLaser.GetArrayObjID().Length);
            this.m_UndoAddBall = CheckInit(this.m_UndoAddBall, MapAddBall.GetArrayObjID().Length);
        }

        /// <summary>
        /// Each loop runs over the snapshot array's length and reads the ID at the same index, so
        /// SetUpUndo must run first to make the lengths match.
        /// </summary>
        private void SaveUndoData()
        {
            int[] hpIDs = MapHitPoint.GetArrayObjID();
            for (int i = 0; i < this.m_UndoHitPoint.Length; i++)
            {
                int idObj = hpIDs[i];
                this.m_UndoHitPoint[i] = MapHitPoint.Get(idObj).Value;
            }

            int[] disableIDs = MapIsDisable.GetArrayObjID();
            for (int i = 0; i < this.m_UndoDisable.Length; i++)
            {
                int idObj = disableIDs[i];
                this.m_UndoDisable[i] = MapIsDisable.Get(idObj).Value;
            }

            int[] laserIDs = MapLaser.GetArrayObjID();
            for (int i = 0; i < this.m_UndoLaser.Length; i++)
            {
                int idObj = laserIDs[i];
                this.m_UndoLaser[i] = MapLaser.Get(idObj).IsActivated;
            }

            int[] addBallIDs = MapAddBall.GetArrayObjID();
            for (int i = 0; i < this.m_UndoAddBall.Length; i++)
            {
                int idObj = addBallIDs[i];
                this.m_UndoAddBall[i] = MapAddBall.Get(idObj).IsActivated;
            }
        }

        /// <summary>
        /// Returns the given array unchanged when it already has the wanted length; a null or
        /// differently sized array is replaced by a new array of default values.
        /// </summary>
        private T[] CheckInit<T>(T[] arrayUndo, int length)
        {
            if (arrayUndo == null || arrayUndo.Length != length)
            {
                arrayUndo = new T[length];
            }
            return arrayUndo;
        }

        /// <summary>
        /// Disabled state is restored first, because the later loops only touch objects whose
        /// active flag this step may have just changed.
        /// </summary>
        private void OnSkillUndoShot()
        {
            if (!this.m_IsCanUndo) return;

            int[] disableIDs = MapIsDisable.GetArrayObjID();
            for (int i = 0; i < this.m_UndoDisable.Length; i++)
            {
                int idObj = disableIDs[i];
                IsDisableComponent isDisable = MapIsDisable.Get(idObj);
                if (isDisable.Value != this.m_UndoDisable[i])
                {
                    isDisable.Value = this.m_UndoDisable[i];
                    MapIsActive.Get(idObj).Value = !isDisable.Value;
                    // An obstacle brought back by the undo is registered in the level table again
                    // at its row, converted column, width and height.
                    if(!isDisable.Value)
                    {
                        ObstacleComponent levelData = MapObstacle.Get(idObj);
                        int convertTrueColumn = LevelTable.ConvertTrueColumn(levelData.Col);
                        LevelTable.SetObjID(idObj, levelData.Row, convertTrueColumn, levelData.Width, levelData.Height);
                    }
                }
            }

            int[] hpIDs = MapHitPoint.GetArrayObjID();
            for (int i = 0; i < this.m_UndoHitPoint.Length; i++)
            {
                int idObj = hpIDs[i];
                HitPointComponent hitPoint = MapHitPoint.Get(idObj);
                // Objects still inactive after the restore are skipped, and each hit-point text is
                // enabled before its value is set back.
                if (MapIsActive.Get(idObj).Value && hitPoint.Value != this.m_UndoHitPoint[i])
                {
                    Systems.HitPoint.EnableText(idObj);
                    Systems.HitPoint.SetHP(idObj, this.m_UndoHitPoint[i]);
                }
            }

            int[] laserIDs = MapLaser.GetArrayObjID();
            for (int i = 0; i < this.m_UndoLaser.Length; i++)
            {
                int idObj = laserIDs[i];
                LaserComponent laser = MapLaser.Get(idObj);
                if (MapIsActive.Get(idObj).Value && laser.IsActivated != this.m_UndoLaser[i])
                {
                    laser.IsActivated = this.m_UndoLaser[i];
                }
            }

            int[] addBallIDs = MapAddBall.GetArrayObjID();
            for (int i = 0; i < this.m_UndoAddBall.Length; i++)
            {
                int idObj = addBallIDs[i];
                AddBallComponent addBall = MapAddBall.Get(idObj);
                // An add-ball pickup whose state differs from the snapshot is deactivated, its
                // clone is hidden and any running tween is killed.
                if (MapIsActive.Get(idObj).Value && addBall.IsActivated != this.m_UndoAddBall[i])
                {
                    addBall.IsActivated = false;
                    addBall.CloneObj.SetActive(false);
                    if(addBall.CurrentTween != null)
                    {
                        DOTween.Kill(addBall.CurrentTween);
                    }                   
                }
            }
        }

        private void OnSkillAddBalls()
        {
            if (!this.m_IsCanAddBalls) return;

            // Percent mode replaces the skill count with a share of all balls, earlier skill balls
            // included, while fixed mode adds to the count. For example, 20 base balls, 5 bonus
            // and 0 skill balls with a percent of 0.5 give floor(25 × 0.5) = 12; a second use then
            // gives floor(37 × 0.5) = 18.
            if (m_SkillData.IsAddBallsByPercent)
            {
                int totalBalls = m_BallData.NumberBalls + m_BallData.NumberBallsBonus + m_BallData.NumberBallsSkill;
                m_BallData.NumberBallsSkill = Mathf.FloorToInt(totalBalls * m_SkillData.AddBallsPercent);
            }
            else
            {
                m_BallData.NumberBallsSkill += m_SkillData.AddBallsNumber;
            }
        }

        private void ResetAddBalls()
        {
            m_BallData.NumberBallsSkill = 0;
        }

        /// <summary>
        /// Damages each active obstacle by a percentage of its hit points, and disables and removes
        /// from the level table any obstacle that dies. The hit effect plays on every obstacle
        /// struck, whether it died or not.
        /// </summary>
        private void OnSkillLightning()
        {
            if (!this.m_IsCanLightning) return;

            int[] hitPointIDObjs = MapHitPoint.GetArrayObjID();
            foreach (int idObj in hitPointIDObjs)
            {
                if (MapIsActive.Get(idObj).Value)
                {
                    Systems.HitPoint.TakeDamageByPercent(idObj, this.m_SkillData.LightningHpPercent);

                    if(!Systems.HitPoint.IsAlive(idObj))
                    {
                        Systems.Disable.DisableObstacle(idObj);
                        Systems.LevelTable.SetNoObstacle(idObj);
                    }

                    // call effect lightning
                    MapObstacleGroup.Get(idObj).OnLightningHit(idObj);
                }
            }

            // When no obstacle remains, every mode except Classic counts as a win.
            if(Systems.HitPoint.GetCountObstacleRemain() == 0)
            {
                if (m_Mode != Mode.Classic)
                    m_EventController.RaiseEvent(GameEvent.TEST_WIN, this);
            }
        }
    }
}
