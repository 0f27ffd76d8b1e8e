/*
 * Runs a fixed-step 2D simulation of a volley of balls launched from one point, driven by game
 * events. A TEST_SHOT_BALL event starts IE_DelayRunBall, which resets the shot's balls to the
 * launch point, waits a few frames and releases the first ball. BehaviourUpdate then replays
 * CustomBehaviourFixedUpdate in fixed steps until simulated time catches up with real time, and
 * draws positions between steps. Each step releases the next waiting ball, moves free balls with
 * MoveBallCircleCastLoop and walks stopped balls to NextStartPos. Ball state lives in the shared
 * Components maps keyed by GameObject instance ID, and when all shot balls have parked the step
 * raises TEST_NEXT_TURN unless the shot was undone.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace DORLAVIA
{
    /// <summary>
    /// Receives events through OnEventRaise and is ticked through BehaviourStart and
    /// BehaviourUpdate; BehaviourFixedUpdate is empty because stepping is driven from
    /// BehaviourUpdate.
    /// </summary>
    public class BallController : MonoBehaviour, IEventListener, IEventBehaviour
    {
        /// <summary>
        /// Set in BehaviourStart; used to raise SPEED_UP, UPDATE_NEXT_POS and TEST_NEXT_TURN.
        /// </summary>
        private EventController m_EventController;

        [SerializeField]
        private bool m_IsOutScreenPause;

        [SerializeField]
        private BallData m_BallData;

        [SerializeField]
        private BallsPrefabData m_BallsPrefabData;

        [SerializeField]
        private Vector3 m_StartDirect;

        [SerializeField]
        private Transform m_ParentBalls;

        [SerializeField]
        private GameObject m_StopBallObj;

        [SerializeField]
        private Text m_TextBallCount;

        [SerializeField]
        private ObstacleController m_ObsController;

        /// <summary>
        /// Instance IDs from Components.MapBall; index order is the launch order, and only the
        /// first GetTotalBalls() entries take part in a shot.
        /// </summary>
        private int[] m_ListBallObjID;

        private Bounds m_BouncingBox;
        private Bounds m_PauseBox;
        private float m_BallSizeSquare;

        /// <summary>
        /// m_IsBallRunning gates all simulation, m_IsBallSpawning stays true while balls still wait
        /// to be released, and m_IsUndoShot keeps the end of a shot from raising TEST_NEXT_TURN.
        /// </summary>
        private bool m_IsBallRunning;
        private bool m_IsBallSpawning;
        private bool m_IsUndoShot;

        /// <summary>
        /// Fixed buffer for CircleCastNonAlloc, so at most four contacts are considered per cast.
        /// </summary>
        private RaycastHit2D[] m_Hits = new RaycastHit2D[4];

        /// <summary>
        /// Simulated seconds since the shot, advanced one fixed step per
        /// CustomBehaviourFixedUpdate; m_ShotRealTime sums frame deltaTime, and the gap between the
        /// two drives the catch-up loop and the interpolation in BehaviourUpdate.
        /// </summary>
        private float m_ShotTime;
        private float m_ShotRealTime;
        private float m_FixedDeltaTime;
        private float m_RealDelayTime;

        /// <summary>
        /// Seconds of shot time after which balls move at SpeedX; HALF_TIME_X_SPEED scales the
        /// extra push in the anti-stall rule.
        /// </summary>
        private const float TIME_X_SPEED = 10f;
        private const float HALF_TIME_X_SPEED = 5f;
        private bool m_IsSpeedX;

        /// <summary>
        /// Balls collected from add-ball objects during the current shot; committed to
        /// NumberBallsBonus by AddBonusBall on the next turn and dropped on undo.
        /// </summary>
        private int m_BallAddBonus;

        /// <summary>
        /// m_IsPlaying is read only by the TEST_NEXT_TURN guard. m_LastHitTime is the shot time of
        /// the latest hit-point contact, used by the anti-stall rule; m_TimeTick counts fixed steps
        /// for release spacing.
        /// </summary>
        private bool m_IsPlaying;
        private float m_LastHitTime;
        private int m_TimeTick;

        /// <summary>
        /// Cosine and sine of 2 degrees, set in BehaviourStart, used to rotate a direction away
        /// from a black hole's loop direction.
        /// </summary>
        private float m_AvoidLoopX;
        private float m_AvoidLoopY;

        /// <summary>
        /// Launch point of the current shot. NextStartPos stays null until the first ball lands on
        /// the stop object, or a recall or undo sets it; it is the point where every ball parks.
        /// </summary>
        private Vector3 m_CurrentStartPos = Vector3.zero;
        public Vector3? NextStartPos { get; private set; }
       
        public void OnEventRaise(GameEvent gameEvent, object sender, params object[] param)
        {
            switch (gameEvent)
            {
                // Fresh game: bonus and skill counts are cleared before the label is set, so the
                // shown count excludes them.
                case GameEvent.TEST_START_NEW:

                    {
                        Systems.HitPoint.StartNew();

                        m_IsUndoShot = false;
                        m_IsPlaying = true;
                        NextStartPos = null;
                        ResetBonusBall();
                        HideAllBalls();
                        SetTextBallsCount(GetTotalBalls());

                        m_TextBallCount.gameObject.SetActive(true);

                        ChangeColorBall(false);

                        break;
                    }
                case GameEvent.TEST_NEXT_TURN:
                    {
                        // Ignored while m_IsPlaying is false, as after CLICK_PAUSE or CLICK_MENU.
                        // Otherwise the bonus balls gathered in the last shot are added before the
                        // label refresh, so the label includes them.
                        if (!m_IsPlaying)
                        {
                            break;
                        }
                        Systems.HitPoint.NewTurn();

                        AddBonusBall();
                        HideAllBalls();
                        SetTextBallsCount(GetTotalBalls());

                        m_TextBallCount.gameObject.SetActive(true);

                        ChangeColorBall(false);

                        // Neu dang trong tutorial --> ep lai vi tri start pos ban dau cua vien bi
                        if (!Systems.Tutorial.IsDoneTutorial())
                        {
                            m_CurrentStartPos.x = 0;
                            NextStartPos = m_CurrentStartPos;
                        }
                      
                        break;
                    }
                case GameEvent.TEST_SHOT_BALL:

                    {
                        m_IsUndoShot = false;
                        // param[0] is the launch position and param[1] the direction, both boxed
                        // Vector3; the casts throw if either is missing or of another type.
                        Vector3 startPos = (Vector3)param[0];
                        Vector3 startDirect = (Vector3)param[1];
                        StartCoroutine(IE_DelayRunBall(startDirect, startPos));
                        break;
                    }
                case GameEvent.TEST_BALLS_BACK:

                    {
                        // Every ball is marked stopped, so the fixed steps walk them to
                        // NextStartPos and the shot then ends as usual.
                        MoveAllBallBack();
                        break;
                    }
                case GameEvent.TEST_GAME_OVER:
                case GameEvent.TEST_WIN:
                    {
                        m_IsPlaying = false;
                        m_TextBallCount.gameObject.SetActive(false);
                        HideAllBalls();
                        break;
                    }
                case GameEvent.SKILL_ADD_BALLS:

                    {
                        // Only refreshes the label from the current BallData counts.
                        SetTextBallsCount(GetTotalBalls());
                        break;
                    }
                case GameEvent.SKILL_UNDO_SHOT:

                    {
                        // The ending shot raises no TEST_NEXT_TURN, release stops, this shot's
                        // bonus balls are dropped, and the parking point is forced back to the
                        // launch point before all balls are recalled.
                        m_IsUndoShot = true;
                        m_IsBallSpawning = false;
                        m_BallAddBonus = 0;
                        NextStartPos = m_CurrentStartPos;
                        MoveAllBallBack();
                        SetTextBallsCount(GetTotalBalls());

                        break;
                    }
                case GameEvent.CLICK_MENU:
                    {
                        m_IsPlaying = false;
                        m_TextBallCount.gameObject.SetActive(false);
                        HideAllBalls();
                        break;
                    }
                case GameEvent.CLICK_PAUSE:
                    {
                        // Does not touch m_IsBallRunning, so a running shot's state is kept.
                        m_IsPlaying = false;
                        break;
                    }
                case GameEvent.CLICK_CLOSE_PAUSE:
                    {
                        m_IsPlaying = true;
                        break;
                    }
                case GameEvent.STEP_LINE_DOWN:
                    {
                        // Only refreshes the label from the current BallData counts.
                        SetTextBallsCount(GetTotalBalls());
                        break;
                    }
                case GameEvent.CONTINUE_AFTER_LOSE:
                    {
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Must run before any shot: stores the event controller, builds the pause box from the
        /// orthographic camera's view, precomputes the 2° rotation and creates missing ball
        /// objects. Example: orthographicSize 5 and aspect 0.5625 give a 5.625 by 10 box centred on
        /// the camera.
        /// </summary>
        public void BehaviourStart(EventController eventController)
        {
            m_EventController = eventController;

            PrefabHelper.SetUpPrefab(m_BallData.Prefab);
            Camera cam = Camera.main;

            float orHeight = cam.orthographicSize * 2.0f;
            float orWidth = cam.aspect * orHeight;

            Vector3 camPos = cam.transform.position;
            camPos.z = 0f;
            // Depth uses TIME_X_SPEED (10), so Contains accepts z from -5 to 5 around the camera's
            // x and y.
            m_BouncingBox = new Bounds(camPos, new Vector3(orWidth * 1f, orHeight * 1f, TIME_X_SPEED));
            m_PauseBox = new Bounds(camPos, new Vector3(orWidth * 1f, orHeight * 1f, TIME_X_SPEED));

            m_BallSizeSquare = m_BallData.Radius * m_BallData.Radius;
            m_IsBallRunning = false;

            m_AvoidLoopX = Mathf.Cos(2f * Mathf.Deg2Rad);
            m_AvoidLoopY = Mathf.Sin(2f * Mathf.Deg2Rad);

            UpdateListBallsMap();
        }

        /// <summary>
        /// Swaps in another BallData; ball objects for a larger count are created only at the next
        /// UpdateListBallsMap call, such as at the next shot.
        /// </summary>
        public void SetModeData(BallData ballData, BallLinePreviewData ballLineData)
        {
            this.m_BallData = ballData;
        }

        public Vector3 GetCurrentStartPos()
        {
            return m_CurrentStartPos;
        }

        private void SetTextBallsCount(int ballsCount)
        {
            // Zero or negative hides the label instead of showing 0.
            if (ballsCount <= 0)
            {
                SetGameObjectActive(m_TextBallCount.gameObject, false);
            }
            else
            {
                m_TextBallCount.text = StringHelper.GetNumber(ballsCount);
                SetGameObjectActive(m_TextBallCount.gameObject, true);
            }
        }

        private void SetGameObjectActive(GameObject obj, bool isActive)
        {
            if (obj.activeSelf != isActive)
            {
                obj.SetActive(isActive);
            }
        }

        private int GetTotalBalls()
        {
            // Sum of the four counts in BallData; every per-shot loop runs over this many entries
            // of m_ListBallObjID.
            return m_BallData.NumberBalls + m_BallData.NumberBallsBonus + m_BallData.NumberBallsSkill + m_BallData.NumberBallLineDown;
        }

        /// <summary>
        /// Grows the pool: clones the prefab for each index from the current pool size up to
        /// GetTotalBalls(), registers each clone inactive in the IsActive, Transform and Ball maps
        /// under its instance ID, then gives every pooled ball the current sprite. Balls are never
        /// removed, so the pool can exceed the current total. Example: 5 pooled and a total of 8
        /// clone indices 5, 6 and 7.
        /// </summary>
        private void UpdateListBallsMap()
        {
            m_ListBallObjID = Components.MapBall.GetArrayObjID();
            Vector3 startPos = Vector3.zero;
            this.m_StartDirect = Vector3.one;

            int totalBalls = GetTotalBalls();
            for (int i = m_ListBallObjID.Length; i < totalBalls; i++)
            {
                // Instantiate the ball again if it isn't ready yet
                GameObject cloned = PrefabHelper.Clone(m_BallData.Prefab);
                int gameObjID = cloned.GetInstanceID();

                cloned.name = i.ToString();
                cloned.transform.position = startPos;
                cloned.transform.SetParent(m_ParentBalls);

                SpriteRenderer spriteRenderer = cloned.GetComponent<SpriteRenderer>();

                Components.MapIsActive.Add(gameObjID, new IsActiveComponent(cloned, false));
                Components.MapTransform.Add(gameObjID, new TransformComponent(cloned.transform));
                Components.MapBall.Add(gameObjID, new BallComponent(m_StartDirect, true, false, spriteRenderer));
            }

            // Re-read after adding so the array includes the new clones.
            m_ListBallObjID = Components.MapBall.GetArrayObjID();
            for (int i = 0; i < m_ListBallObjID.Length; i++)
            {
                int objID = m_ListBallObjID[i];
                BallComponent ball = Components.MapBall.Get(objID);
                if (ball.Renderer != null && ball.Renderer.sprite != m_BallsPrefabData.currentSprite)
                {
                    ball.Renderer.sprite = m_BallsPrefabData.currentSprite;
                }
            }
        }

        /// <summary>
        /// Per-shot coroutine. Resets timing, places each shot ball at startPos with the normalized
        /// direction and marks it delayed, then after seven empty frames turns simulation on and
        /// releases only the first ball; CustomBehaviourFixedUpdate releases the rest.
        /// </summary>
        private IEnumerator IE_DelayRunBall(Vector3 startDirect, Vector3 startPos)
        {
            UpdateListBallsMap();

            this.NextStartPos = null;
            this.m_CurrentStartPos = startPos;
            this.m_StartDirect = startDirect;
            this.m_ShotTime = 0f;
            this.m_ShotRealTime = 0f;
            this.m_RealDelayTime = 0f;
            // Example: a FixedUpdateRate of 50 gives a 0.02 s step.
            this.m_FixedDeltaTime = 1f / m_BallData.FixedUpdateRate;
            this.m_TimeTick = 0;
            this.m_IsSpeedX = false;

            Vector3 normDirect = m_StartDirect.normalized;

            m_ListBallObjID = Components.MapBall.GetArrayObjID();
            int totalBalls = GetTotalBalls();

            SetTextBallsCount(totalBalls);

            for (int i = 0; i < totalBalls; i++)
            {
                int objID = m_ListBallObjID[i];
                BallComponent ball = Components.MapBall.Get(objID);
                Transform trans = Components.MapTransform.Get(objID).Value;
                IsActiveComponent isActive = Components.MapIsActive.Get(objID);

                trans.position = startPos;
                ball.Position = startPos;
                ball.Position0 = startPos;
                isActive.Value = false;

                ball.Direct = normDirect;
                ball.IsDelay = true;
                ball.IsStop = false;
                ball.LastHitObjID = 0;
            }

            // Bang mot so frame delay cu de bo het cac viên bi cuoi
            yield return null;
            yield return null;
            yield return null;
            yield return null;
            yield return null;
            yield return null;
            yield return null;

            this.m_IsBallRunning = true;
            this.m_IsBallSpawning = true;

            // Bat viên bi dau tien
            int firstBallID = m_ListBallObjID[0];
            BallComponent firstBall = Components.MapBall.Get(firstBallID);
            Components.MapIsActive.Get(firstBallID).Value = true;

            firstBall.IsDelay = false;
            // TickStart is one ahead because the first fixed step raises m_TimeTick to 1 before
            // spacing is measured. With TickDist2Balls 3, ball 1 is released at tick 4 and ball 2
            // at tick 7.
            firstBall.TickStart = m_TimeTick + 1;

            this.m_LastHitTime = this.m_ShotTime;

            // The label counts balls still waiting, excluding the one just released.
            SetTextBallsCount(totalBalls - 1);

            // The last ball is shown while still delayed, so one ball stays visible at the launch
            // point until its turn; with a single ball this is the first ball.
            int lastBallID = m_ListBallObjID[totalBalls - 1];
            Components.MapIsActive.Get(lastBallID).Value = true;
        }

        /// <summary>
        /// Runs fixed steps while simulated time has not passed real time. The step after which the
        /// next would overshoot gets isPreUpdate true and keeps Position0 as its pre-step position.
        /// Afterwards each released, visible ball is drawn between Position0 and Position at the
        /// part of that last step already elapsed.
        /// </summary>
        public void BehaviourUpdate()
        {
            if (!m_IsBallRunning)
            {
                return;
            }

            float time = Time.deltaTime;
            this.m_ShotRealTime += time;

            int totalBalls = GetTotalBalls();

            while (this.m_ShotTime <= this.m_ShotRealTime)
            {
                bool isPreUpdate = (this.m_ShotTime + this.m_FixedDeltaTime > this.m_ShotRealTime);

                CustomBehaviourFixedUpdate(m_FixedDeltaTime, isPreUpdate);

                // A step can end the shot once all balls park; returning at once leaves the
                // positions that step set without redrawing them this frame.
                if (!m_IsBallRunning)
                {
                    return;
                }
            }

            // Positive amount by which simulated time ran ahead of real time.
            this.m_RealDelayTime = this.m_ShotTime - this.m_ShotRealTime;

            // Move simulation ball inside of this frame
            float moveSpeed = m_BallData.Speed;

            if (m_ShotTime >= TIME_X_SPEED)
            {
                moveSpeed = m_BallData.SpeedX;
            }

            // Example: step 0.02, m_ShotTime 0.10 and m_ShotRealTime 0.085 give a delay of 0.015
            // and deltaMove 0.005, so each ball is drawn 0.005 × speed from Position0 toward
            // Position, never past Position.
            float deltaMove = m_FixedDeltaTime - m_RealDelayTime;
            for (int i = 0; i < totalBalls; i++)
            {
                int objID = m_ListBallObjID[i];
                BallComponent ball = Components.MapBall.Get(objID);

                if (ball.IsDelay)
                {
                    continue;
                }
                if (!Components.MapIsActive.Get(objID).Value)
                {
                    continue;
                }

                TransformComponent trans = Components.MapTransform.Get(objID);
                trans.Value.position = Vector3.MoveTowards(ball.Position0, ball.Position, moveSpeed * deltaMove);
            }
        }

        public void BehaviourFixedUpdate(float deltaTime)
        {

        }


        /// <summary>
        /// One fixed step: advances time and tick, switches to SpeedX after TIME_X_SPEED seconds
        /// (raising SPEED_UP once per shot), releases at most one waiting ball, then moves each
        /// released ball and checks whether all have parked.
        /// </summary>
        public void CustomBehaviourFixedUpdate(float deltaTime, bool isPreUpdate)
        {
            if (!m_IsBallRunning)
            {
                return;
            }

            float moveSpeed = m_BallData.Speed;
            float radius = m_BallData.Radius;
            LayerMask maskLayer = m_BallData.CollideLayer;

            m_ShotTime += deltaTime;
            m_TimeTick++;

            if (m_ShotTime >= TIME_X_SPEED)
            {
                moveSpeed = m_BallData.SpeedX;
                if (!m_IsSpeedX)
                {
                    m_EventController.RaiseEvent(GameEvent.SPEED_UP, this);
                    m_IsSpeedX = true;
                }
            }

            int totalBalls = GetTotalBalls();

            if (m_IsBallSpawning)
            {
                // Balls are released in index order: the scan stops at the first still-delayed
                // ball, which is released once the ball before it has run TickDist2Balls ticks or
                // has already stopped. The break limits release to one ball per step.
                int tickDist2Balls = m_BallData.TickDist2Balls;

                for (int i = 0; i < totalBalls; i++)
                {
                    int objID = m_ListBallObjID[i];
                    BallComponent ball = Components.MapBall.Get(objID);

                    if (i > 0)
                    {
                        int preObjID = m_ListBallObjID[i - 1];
                        BallComponent preBall = Components.MapBall.Get(preObjID);

                        if (ball.IsDelay && !preBall.IsDelay)
                        {
                            int curTick = m_TimeTick - preBall.TickStart;

                            if (preBall.IsStop || curTick >= tickDist2Balls)
                            {
                                ball.IsDelay = false;
                                ball.TickStart = m_TimeTick;
                                Components.MapIsActive.Get(objID).Value = true;
                                SetTextBallsCount(totalBalls - i - 1);
                                break;
                            }
                        }
                    }

                    if (ball.IsDelay)
                    {
                        break;
                    }

                    // Reaching the last index without a break means every ball is out, so spawning
                    // ends and the label is hidden through a count of 0.
                    if (i == totalBalls - 1)
                    {
                        m_IsBallSpawning = false;
                        SetTextBallsCount(0);
                    }
                }
            }


            int totalStop = 0;
            for (int i = 0; i < totalBalls; i++)
            {
                int objID = m_ListBallObjID[i];
                BallComponent ball = Components.MapBall.Get(objID);
                Transform trans = Components.MapTransform.Get(objID).Value;
                IsActiveComponent isActive = Components.MapIsActive.Get(objID);

                // Waiting balls are skipped and never counted as parked, so a shot cannot finish
                // while any ball still waits.
                if (ball.IsDelay)
                {
                    continue;
                }

                // A stopped ball parks only once NextStartPos exists: it either counts as arrived
                // or steps toward the point at the current speed. Arrived balls after the first
                // are hidden, leaving one visible at the next launch point. Without NextStartPos a
                // stopped ball takes the normal movement below.
                if (ball.IsStop)
                {
                    if (NextStartPos != null)
                    {
                        // MoveTowards lands exactly on the target once within one step, so this
                        // equality is reached.
                        if (ball.Position == NextStartPos)
                        {
                            ball.Position0 = ball.Position;
                            totalStop++;

                            if (totalStop > 1)
                            {
                                isActive.Value = false;
                            }
                        }
                        else
                        {
                            MoveStopBallToTarget(ball, trans, moveSpeed * deltaTime, (Vector3)NextStartPos);
                        }

                        continue;
                    }
                }

                // Position0 is saved before the move so the last step of a frame can be
                // interpolated; for earlier steps of the catch-up loop it is set again after the
                // move so no gap is left.
                ball.Position0 = ball.Position;
                ball.Direct = MoveBallCircleCastLoop(objID, ball, trans, moveSpeed * deltaTime, radius, maskLayer);
                if (!isPreUpdate)
                {
                    ball.Position0 = ball.Position;
                }
            }

            // All shot balls parked: simulation stops and, unless undone, the next turn starts at
            // NextStartPos, with x forced to 0 during the tutorial.
            if (totalStop == totalBalls)
            {
                m_IsBallRunning = false;
                if (!m_IsUndoShot)
                {
                    if (Systems.Tutorial.IsDoneTutorial())
                    {
                        m_EventController.RaiseEvent(GameEvent.TEST_NEXT_TURN, this, NextStartPos.Value);

                    }
                    else
                    {
                        Vector3 nextPos = (Vector3)NextStartPos;
                        nextPos.x = 0;

                        m_EventController.RaiseEvent(GameEvent.TEST_NEXT_TURN, this, nextPos);
                    }
                }
            }
        }

        private void MoveAllBallBack()
        {
            // Ensures a parking point, the launch point when no ball has landed yet, announced
            // through UPDATE_NEXT_POS, then marks every pooled ball released and stopped so the
            // fixed steps walk each one to NextStartPos.
            if (!NextStartPos.HasValue)
            {
                NextStartPos = m_CurrentStartPos;
                m_EventController.RaiseEvent(GameEvent.UPDATE_NEXT_POS, this, NextStartPos.Value);
            }

            int totalBalls = m_ListBallObjID.Length;
            for (int i = 0; i < totalBalls; i++)
            {
                int objID = m_ListBallObjID[i];
                BallComponent ball = Components.MapBall.Get(objID);
                ball.IsDelay = false;
                ball.IsStop = true;
            }
        }

        /// <summary>
        /// Saves Position0 for interpolation and advances Position toward target by at most
        /// deltaMove; the transform's rotation is reset.
        /// </summary>
        private void MoveStopBallToTarget(BallComponent ball, Transform trans, float deltaMove, Vector3 target)
        {
            trans.rotation = Quaternion.identity;

            ball.Position0 = ball.Position;
            ball.Position = Vector3.MoveTowards(ball.Position, target, deltaMove);
        }

        /// <summary>
        /// True when |f1| lies strictly within delta of |f2|. Example: f1 0.8, f2 -0.6 and delta
        /// 0.6 put 0.8 inside (0, 1.2), so the result is true.
        /// </summary>
        private bool IsAbsNearEqual(float f1, float f2, float delta)
        {
            f1 = Mathf.Abs(f1);
            f2 = Mathf.Abs(f2);
            return f1 > (f2 - delta) && f1 < (f2 + delta);
        }

        /// <summary>
        /// Moves one ball by deltaMove for one step and returns its new direction. Each pass
        /// circle-casts from posStart along direct for the remaining distance; a reflecting contact
        /// moves posStart to the contact centroid, spends the hit distance, reflects direct and
        /// casts again. The loop ends when a cast finds nothing reflective, the ball lands on the
        /// stop object, the distance runs out or 10 passes are used; in the last three cases
        /// nextPos still holds the position the call started from.
        /// </summary>
        private Vector3 MoveBallCircleCastLoop(int ballObjID, BallComponent ball, Transform trans, float deltaMove, float radius, int layer)
        {
            Vector3 direct = ball.Direct;
            Vector3 posStart = ball.Position;

            int hitCount = 0;
            int count = 0;

            Vector3 nextPos = posStart;

            // Original direction, kept only for the debug ray.
            Vector3 dir = direct;

            Vector2 centroid = Vector2.one;
            Vector2 reflectNormDir = Vector2.one;

            do
            {
                if (deltaMove <= 0f)
                {
                    break;
                }
                count++;
                if (count > 10)
                {
                    break;
                }

                hitCount = Physics2D.CircleCastNonAlloc(posStart, radius, direct, m_Hits, deltaMove, layer);
                if (hitCount > 0)
                {
                    // Defaults for the chosen contact; the reflecting branch below replaces them
                    // with the nearest facing contact.
                    RaycastHit2D firstHit = m_Hits[0];

                    reflectNormDir = firstHit.normal;
                    centroid = firstHit.centroid;

                    float sqrDistance = ((Vector2)posStart - centroid).sqrMagnitude;

                    int countHitPoint = 0;
                    bool isHole = false;
                    bool isHitPoint = false;
                    for (int i = 0; i < hitCount; i++)
                    {
                        int hitObjID = m_Hits[i].collider.gameObject.GetInstanceID();

                        bool isAddBall = Components.MapAddBall.IsContain(hitObjID);
                        bool isChangeDir = Components.MapChangeDirection.IsContain(hitObjID);
                        bool isHitHole = Components.MapHole.IsContain(hitObjID);

                        // Lasers only report the hit, once per consecutive contact thanks to
                        // LastHitObjID, and never change the path.
                        if (Components.MapLaser.IsContain(hitObjID))
                        {
                            if (ball.LastHitObjID != hitObjID)
                            {
                                ball.LastHitObjID = hitObjID;
                                m_ObsController.OnBallHit(hitObjID, ballObjID);
                            }
                        }
                        else
                        {
                            isHitPoint = isHitPoint || Components.MapHitPoint.IsContain(hitObjID);
                            // Add-ball and direction-change objects report every contact and do
                            // not reflect; each add-ball contact adds one pending bonus ball.
                            if (isAddBall || isChangeDir)
                            {
                                ball.LastHitObjID = hitObjID;
                                m_ObsController.OnBallHit(hitObjID, ballObjID);

                                if (isAddBall)
                                {
                                    m_BallAddBonus++;
                                }

                                if (isChangeDir)
                                {
                                    // Restarts from the contact centroid with a new direction: y
                                    // is AngleY and x random between AngleMinX and AngleMaxX, then
                                    // normalized. Unless a reflecting contact is also found, the
                                    // pass ends with nextPos along this direction.
                                    ChangeDirectionComponent comp = Components.MapChangeDirection.Get(hitObjID);
                                    deltaMove -= firstHit.distance;
                                    posStart = centroid;
                                    direct = Vector3.zero;
                                    direct.y = comp.AngleY;
                                    direct.x = Random.Range(comp.AngleMinX, comp.AngleMaxX);
                                    direct = direct.normalized;
                                }
                            }
                            else if (isHitHole)
                            {
                                HoleComponent holeComp = Components.MapHole.Get(hitObjID);
                                isHole = holeComp.IsBlackHole;
                                if (isHole)
                                {
                                    ball.LastHitObjID = hitObjID;
                                    m_ObsController.OnBallHit(hitObjID, ballObjID);
                                    // When the entry direction is within 0.5 per axis of the
                                    // hole's LoopDirect, it is rotated 2° counterclockwise so the
                                    // ball leaves that repeating path.
                                    Vector3 loopCheck = direct - holeComp.LoopDirect;
                                    if (Mathf.Abs(loopCheck.x) < 0.5f && Mathf.Abs(loopCheck.y) < 0.5f)
                                    {
                                        // 2x2 matrix, avoid loop

                                        float dtx = direct.x * m_AvoidLoopX - direct.y * m_AvoidLoopY;
                                        float dty = direct.y * m_AvoidLoopX + direct.x * m_AvoidLoopY;
                                        direct.x = dtx;
                                        direct.y = dty;

                                        direct = direct.normalized;
                                    }
                                }
                            }
                            else
                            {
                                Vector2 normDir = m_Hits[i].normal;

                                // Nhung diem tren vien cham o vi tri hoac goc try92o di chuyen hinh vuong se gay cham 2 canh cua hinh di chuyen, khi luc cham hinh vuong ta cap nhat theo
                                // vector 45 do, nhung khi nay dinh chua kip di chuyen, ta bat di chuyen ball di chuyen theo theo huong vuong goc voi canh phai fix bang cach nay

                                if (Components.MapHitPoint.IsContain(hitObjID) || Components.MapStaticObs.IsContain(hitObjID) && !Components.MapRotate.IsContain(hitObjID))
                                {

                                    // The condition above groups as hit point OR (static obstacle
                                    // AND not rotating). Near-diagonal normals are snapped to
                                    // exactly 45°: (0.8, 0.6) becomes (0.8, 0.8), normalized to
                                    // about (0.707, 0.707).
                                    if (IsAbsNearEqual(normDir.x, normDir.y, 0.6f))
                                    {
                                        float magnitude = Mathf.Max(Mathf.Abs(normDir.x), Mathf.Abs(normDir.y));
                                        normDir.x = Mathf.Sign(normDir.x) * magnitude;
                                        normDir.y = Mathf.Sign(normDir.y) * magnitude;
                                        normDir = normDir.normalized;
                                    }
                                }

                                float angle = Vector3.Angle(normDir, direct);

                                // Only surfaces facing against the motion (angle of 90 or more)
                                // reflect. The nearest contact centroid wins. Exactly equal
                                // distances add their normals and centroids; below, the
                                // centroids are averaged and the summed normal is normalized.
                                if (angle >= 90)
                                {
                                    float castNewSqr = ((Vector2)posStart - m_Hits[i].centroid).sqrMagnitude;

                                    if (countHitPoint == 0)
                                    {
                                        firstHit = m_Hits[i];
                                        sqrDistance = castNewSqr;
                                        reflectNormDir = normDir;
                                        centroid = m_Hits[i].centroid;
                                        countHitPoint += 1;

                                    }
                                    else if (sqrDistance == castNewSqr)
                                    {
                                        reflectNormDir += normDir;
                                        centroid += m_Hits[i].centroid;
                                        countHitPoint += 1;
                                    }
                                    else if (sqrDistance > castNewSqr)
                                    {
                                        firstHit = m_Hits[i];
                                        sqrDistance = castNewSqr;
                                        reflectNormDir = normDir;
                                        centroid = m_Hits[i].centroid;
                                        countHitPoint = 1;
                                    }

                                    // Every facing contact reports a hit, not only the nearest one
                                    // chosen for the bounce.
                                    ball.LastHitObjID = hitObjID;
                                    m_ObsController.OnBallHit(hitObjID, ballObjID);
                                }
                            }
                        }
                    }

                    // A black hole spends no distance: the cast restarts from ball.Position as
                    // stored, and the transform is synced to it.
                    if (isHole)
                    {
                        posStart = ball.Position;
                        trans.position = ball.Position;
                    }
                    else
                    {
                        // No facing surface in this cast: the straight move from posStart finishes
                        // here and the loop ends.
                        if (countHitPoint == 0)
                        {
                            nextPos = posStart + direct * deltaMove;
                            break;
                        }

                        // Averages the centroids of equal-distance contacts; reflecting on their
                        // summed normal gives a corner bounce between two faces.
                        centroid = centroid / countHitPoint;

                        deltaMove -= firstHit.distance;

                        if (!isHole)
                        {
                            direct = Vector3.Reflect(direct, reflectNormDir.normalized).normalized;
                        }

                        posStart = centroid;

                        int firstHitObjID = firstHit.transform.gameObject.GetInstanceID();

                        // The ball stops at the contact's x and the launch height; the first ball
                        // to land defines NextStartPos and announces it through UPDATE_NEXT_POS.
                        // The break leaves nextPos at the call's start, and later steps walk the
                        // ball to NextStartPos.
                        if (firstHitObjID == m_StopBallObj.GetInstanceID())
                        {
                            ball.IsStop = true;

                            trans.rotation = Quaternion.identity;

                            posStart.y = m_CurrentStartPos.y;

                            ball.Position = posStart;
                            ball.Position0 = posStart;

                            if (NextStartPos == null)
                            {
                                NextStartPos = posStart;
                                m_EventController.RaiseEvent(GameEvent.UPDATE_NEXT_POS, this, NextStartPos.Value);
                            }
                            break;
                        }

                        // After 12 s of shot time with over 3 s since the last hit-point contact,
                        // each bounce off anything else pushes the direction's smaller component
                        // 0.1 further from zero, plus 0.1 × (t − 10) / 5 after 15 s. Example: t 16
                        // and direct (0.99, 0.14) give y 0.14 + 0.1 + 0.12 = 0.36 before
                        // normalizing. Mathf.Sign returns 1 for zero, so a zero component becomes
                        // 0.1.
                        if (!isHitPoint)
                        {
                            float timeSinceLastHit = m_ShotTime - this.m_LastHitTime;
                            if (m_ShotTime > 12f && timeSinceLastHit > 3f)
                            {
                                bool changeX = false;
                                float smallerComponent = direct.y;
                                if (Mathf.Abs(direct.x) < Mathf.Abs(direct.y))
                                {
                                    changeX = true;
                                    smallerComponent = direct.x;
                                }

                                smallerComponent += 0.1f * Mathf.Sign(smallerComponent);

                                if (m_ShotTime > 15f)
                                {
                                    smallerComponent += 0.1f * (m_ShotTime - TIME_X_SPEED) / HALF_TIME_X_SPEED * Mathf.Sign(smallerComponent);
                                }

                                if (changeX)
                                {
                                    direct.x = smallerComponent;
                                }
                                else
                                {
                                    direct.y = smallerComponent;
                                }

                                direct = direct.normalized;
                            }
                        }
                        else
                        {
                            m_LastHitTime = m_ShotTime;
                        }
                    }
                }
                else
                {
                    nextPos = posStart + direct * deltaMove;
                    break;
                }
            }
            while (hitCount > 0);

            // Check bi lỏt
            if (m_IsOutScreenPause && !m_PauseBox.Contains(nextPos))
            {
                // Out of bounds: ball.Position and the transform stay unchanged, and outside the
                // editor the game is frozen by setting timeScale to 0.
                if (!Application.isEditor)
                {
                    Time.timeScale = 0f;
                }

                Debug.Log("Out of screen", trans.gameObject);
                Debug.DrawRay(nextPos, direct, Color.red);
                Debug.DrawRay(posStart, dir, Color.green);
            }
            else
            {
                // Commits the step's end point and turns the transform's up axis along the travel
                // direction.
                ball.Position = nextPos;

                trans.up = direct;
            }

            return direct;
        }

        /// <summary>
        /// Cancels any pending IE_DelayRunBall, deactivates every pooled ball and halts simulation;
        /// does nothing when the pool is null or empty.
        /// </summary>
        private void HideAllBalls()
        {
            if (m_ListBallObjID == null || m_ListBallObjID.Length == 0)
            {
                return;
            }

            // Neu nhu co van de, ta se ep toan bo thanh STOP
            StopAllCoroutines();

            m_ListBallObjID = Components.MapBall.GetArrayObjID();
            for (int i = 0; i < m_ListBallObjID.Length; i++)
            {
                int objID = m_ListBallObjID[i];
                IsActiveComponent isActive = Components.MapIsActive.Get(objID);

                isActive.Value = false;
            }

            this.m_IsBallRunning = false;
        }

        private void ResetBonusBall()
        {
            // New game: pending bonus, collected bonus and skill counts all return to zero.
            this.m_BallAddBonus = 0;
            this.m_BallData.NumberBallsBonus = 0;
            this.m_BallData.NumberBallsSkill = 0;
        }

        private void AddBonusBall()
        {
            // Commits this shot's collected balls to the bonus count, so GetTotalBalls includes
            // them from the next turn.
            this.m_BallData.NumberBallsBonus += this.m_BallAddBonus;
            this.m_BallAddBonus = 0;
        }

        private void ChangeColorBall(bool isBonus)
        {
            // Tints every pooled ball yellow when isBonus is true, else white.
            int[] arrayListBall = Components.MapBall.GetArrayObjID();
            for (int i = 0; i < arrayListBall.Length; i++)
            {
                BallComponent ball = Components.MapBall.Get(arrayListBall[i]);
                if (isBonus)
                {
                    ball.Renderer.color = Color.yellow;
                }
                else
                {
                    ball.Renderer.color = Color.white;
                }
            }
        }
    }
}
