/*
 * Drives the aiming phase of each turn. While the pointer is held, it turns either a touch above
 * the launch point or the navigator value into a clamped launch angle. It then lays a pooled row
 * of preview balls along that line, with at most one simulated bounce. Releasing after a valid aim
 * raises TEST_SHOT_BALL with the launch point and direction, and leaves preview mode until a later
 * game event restores it. Game events switch the playing flag and the preview state, move the
 * launch point each turn and log how often each aiming method was used. The pool lives in the
 * shared Components maps and is built in BehaviourStart, which must run before any event or
 * update.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace DORLAVIA
{
    public class BallLinePreviewController : MonoBehaviour, IEventListener, IEventBehaviour
    {
        #region Variables
        [SerializeField] private BallData m_BallData = null;
        [SerializeField] private BallLinePreviewData m_BallLinePreviewData = null;
        [SerializeField] private BallsPrefabData m_BallsPrefabData = null;
        [SerializeField] private GamePlayData m_GamePlayData = null;

        [SerializeField] private Camera m_Camera = null;
        [SerializeField] private BoxCollider2D m_PreviewArea = null;
        [SerializeField] private Transform m_ParentObj = null;
        [SerializeField] private RectTransform m_BallCountRect = null;

        [Header("Add Ball Text Fx")]
        [SerializeField] private RectTransform m_AddBallFx = null;
        [SerializeField] private AnimationCurve m_AddBallCurve = null;
        [SerializeField] private float m_AddBallFxTime = 0f;
        [SerializeField] private float m_AddBallYPosDes = 0f;
        private Text m_AddBallFxTxt = null;

        // Navigator
        [SerializeField] private NavigatorController m_NavBarController = null;
        /// <summary>
        /// Preview phase. Only SHOW_PREVIEW lets BehaviourUpdate aim, and a shot sets NO_PREVIEW.
        /// PAUSE_PREVIEW is entered and left only through the GDPR events.
        /// </summary>
        private State m_State;

        //Arrow
        [SerializeField] private Transform m_TutorialArrow = null;
        [SerializeField] private Transform m_TutorialArrowTarget = null;

        // Tutorial Hand (move hand)
        [Header("Tutorial Hand")]
        [SerializeField] private RectTransform m_TutorialHand = null;
        [SerializeField] private TutorialHandConfig m_TutorialHandConfig = null;
        
        /// <summary>
        /// Instance ids of the pooled preview balls as read back from Components.MapPreviewBall.
        /// The layout and activation loops start at index 1, so the entry at index 0 is left as
        /// created.
        /// </summary>
        private int[] m_ListObjID = null;
        /// <summary>
        /// Last visibility applied by SetActiveAllBalls, so the pool is only touched when
        /// visibility actually changes.
        /// </summary>
        private bool m_IsShowAllBalls = false;
        /// <summary>
        /// True when the most recent held frame produced a valid aim. The first frame without input
        /// then fires the shot.
        /// </summary>
        private bool m_IsHaveDirection = false;
        /// <summary>
        /// Clone of the game ball shown at the launch point while aiming. Tutorial arrows are
        /// positioned on it.
        /// </summary>
        private GameObject m_FakeStartBall = null;
        private EventController m_EventController = null;

        // Game Manager Interaction
        private bool m_IsPlaying = false;
        private bool m_IsDragNavBar = false;
        /// <summary>
        /// Read as the cosine of the launch angle: 0 gives 90° (straight up), 0.5 gives 60°.
        /// </summary>
        private float m_NavBarValue = 0f;
        /// <summary>
        /// Limits in degrees, symmetric about vertical. AngleMin 15 gives a usable range of 15 to
        /// 165.
        /// </summary>
        private float m_MaxAngle = 0f;
        private float m_MinAngle = 0f;
        Vector3 m_StartPoint = Vector3.zero;
        Vector3 m_StartDirect = Vector3.right;
        /// <summary>
        /// Fixed buffer for the circle casts, so at most four hits per cast are examined.
        /// </summary>
        RaycastHit2D[] m_Hits = new RaycastHit2D[4];
        /// <summary>
        /// Last aim angle in degrees. It persists between frames, so a held frame with no fresh
        /// source reuses the previous value.
        /// </summary>
        float angle;
        /// <summary>
        /// World x beyond which the ball count label flips to the left side of the launch ball.
        /// </summary>
        float m_lineXBallCount;
        /// <summary>
        /// Set when any ball of the current layout bounces. From then on no further casts run in
        /// that layout.
        /// </summary>
        bool m_IsHaveReflect = false;

        // Log Status
        int m_BallAddPreTurn = 0;
        int m_InScreenDirectCount = 0;
        int m_NavBarDirectCount = 0;
        /// <summary>
        /// Whether the last aim came from a screen touch. This picks which counter a shot
        /// increments.
        /// </summary>
        bool m_IsScreenDirect = false;

        // Show BallAddTxtFx
        PopupShopObjRaise m_ObjRaise;
        #endregion

        #region Unity Callbacks
        public void OnEventRaise(GameEvent gameEvent, object sender, params object[] param)
        {
            switch (gameEvent)
            {
                // Fresh game: counters cleared, launch point recomputed and the bonus snapshot
                // taken. The first TEST_NEXT_TURN popup then counts only balls gained during play.
                case GameEvent.TEST_START_NEW:
                    m_NavBarDirectCount = 0;
                    m_InScreenDirectCount = 0;
                    ResetStartPos();
                    m_BallAddPreTurn = m_BallData.NumberBallsBonus;
                    m_IsPlaying = true;
                    m_State = State.SHOW_PREVIEW;
                    m_IsHaveDirection = false;
                    m_FakeStartBall.SetActive(true);
                    m_FakeStartBall.transform.position = m_StartPoint;
                    m_FakeStartBall.GetComponent<SpriteRenderer>().sprite = m_BallsPrefabData.currentSprite;
                    m_FakeStartBall.GetComponent<SpriteRenderer>().color = Color.white;
                    SetRectTransformPosition(m_BallCountRect, CalculateBallCountPos(m_StartPoint), m_Camera);

                    CheckShowTutorialHand();
                    break;

                case GameEvent.TEST_NEXT_TURN:
                    if (!m_IsPlaying)
                    {
                        break;
                    }
                    m_State = State.SHOW_PREVIEW;
                    m_IsHaveDirection = false;
                    m_FakeStartBall.SetActive(true);

                    // param[0] must be a boxed Vector3. Only its x is used; the launch height
                    // stays as ResetStartPos set it.
                    m_StartPoint.x = ((Vector3)param[0]).x;
                    // Until the tutorial is done, the given x is discarded and the launch point
                    // recomputed.
                    if (!Systems.Tutorial.IsDoneTutorial())
                    {
                        ResetStartPos();
                    }
                    m_FakeStartBall.transform.position = m_StartPoint;
                    SetRectTransformPosition(m_BallCountRect, CalculateBallCountPos(m_StartPoint), m_Camera);

                    // Shows the bonus gained since the last turn: 12 now and 9 before gives "+ 3".
                    // A zero or negative gain shows nothing.
                    ShowAddBallTxtFx(m_BallCountRect, m_BallData.NumberBallsBonus - m_BallAddPreTurn);
                    m_BallAddPreTurn = m_BallData.NumberBallsBonus;

                    m_NavBarController.ResetValue();

                    m_FakeStartBall.GetComponent<SpriteRenderer>().color = Color.white;
                    break;

                // Returns to aiming from the unchanged launch point, without touching the counters
                // or the bonus snapshot.
                case GameEvent.SKILL_UNDO_SHOT:
                    m_State = State.SHOW_PREVIEW;
                    m_IsHaveDirection = false;
                    m_FakeStartBall.SetActive(true);
                    m_FakeStartBall.transform.position = m_StartPoint;
                    SetRectTransformPosition(m_BallCountRect, CalculateBallCountPos(m_StartPoint), m_Camera);

                    m_NavBarController.ResetValue();
                    break;

                // Ends aiming, logs how many shots were aimed on screen and with the navigator,
                // then clears both counts so the next game starts from zero.
                case GameEvent.TEST_GAME_OVER:
                case GameEvent.TEST_WIN:
                case GameEvent.SHOW_CONTINUE:
                    m_IsPlaying = false;
                    m_State = State.NO_PREVIEW;
                    m_EventController.RaiseEvent(GameEvent.LOG_PREVIEW_COUNT, this, m_InScreenDirectCount, m_NavBarDirectCount);
                    m_NavBarDirectCount = 0;
                    m_InScreenDirectCount = 0;
                    break;

                case GameEvent.OPEN_POPUP_SHOP:
                    m_IsPlaying = false;
                    // param[0] must be a PopupShopObjRaise; the cast throws otherwise.
                    m_ObjRaise = (PopupShopObjRaise)param[0];
                    break;

                case GameEvent.CLOSE_POPUP_SHOP:
                    if (m_ObjRaise == PopupShopObjRaise.Playing)
                    {
                        m_IsPlaying = true;
                    }
                    break;

                case GameEvent.CLICK_MENU:
                    // Unlike the game-over cases, the menu also hides the launch ball.
                    m_FakeStartBall.SetActive(false);
                    m_State = State.NO_PREVIEW;
                    m_IsPlaying = false;
                    m_IsHaveDirection = false;
                    m_EventController.RaiseEvent(GameEvent.LOG_PREVIEW_COUNT, this, m_InScreenDirectCount, m_NavBarDirectCount);
                    m_NavBarDirectCount = 0;
                    m_InScreenDirectCount = 0;
                    break;

                case GameEvent.CLICK_PAUSE:
                    m_IsPlaying = false;
                    m_IsHaveDirection = false;
                    break;

                case GameEvent.CLICK_CLOSE_PAUSE:
                    m_IsPlaying = true;
                    m_IsHaveDirection = false;
                    m_NavBarController.ResetValue();
                    break;

                // Resumes aiming from the existing launch point.
                case GameEvent.CONTINUE_AFTER_LOSE:
                    m_FakeStartBall.SetActive(true);
                    m_IsPlaying = true;
                    m_IsHaveDirection = false;
                    m_NavBarController.ResetValue();
                    m_State = State.SHOW_PREVIEW;
                    // param[0] must be a boxed int. A value of 2 tints the launch ball yellow;
                    // TEST_START_NEW and TEST_NEXT_TURN set it back to white.
                    int continueVal = (int)param[0];
                    if (continueVal == 2)
                    {
                        m_FakeStartBall.GetComponent<SpriteRenderer>().color = Color.yellow;
                    }
                    break;

                case GameEvent.SHOW_GDPR:
                    // Only an active preview is paused, and CLOSE_GDPR only restores a paused one.
                    // A ball already in flight therefore stays in NO_PREVIEW.
                    if (m_State == State.SHOW_PREVIEW)
                    {
                        m_State = State.PAUSE_PREVIEW;
                    }
                    break;

                case GameEvent.CLOSE_GDPR:
                    if (m_State == State.PAUSE_PREVIEW)
                    {
                        m_State = State.SHOW_PREVIEW;
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Stores the event controller, computes the first launch point, then creates the hidden
        /// launch ball and the preview pool. Each clone is registered under its instance id in
        /// three Components maps: inactive, at the launch point, with a placeholder direction that
        /// every layout overwrites. ResetStartPos runs first so the clones start at the launch
        /// point.
        /// </summary>
        public void BehaviourStart(EventController eventController)
        {
            m_EventController = eventController;
            m_NavBarController.Init(this);
            m_NavBarController.ResetValue();
            ResetStartPos();
            var prefab = m_BallLinePreviewData.Prefab;
            PrefabHelper.SetUpPrefab(prefab);

            m_FakeStartBall = PrefabHelper.Clone(m_BallData.Prefab);
            m_FakeStartBall.name = "Fake Start Ball";
            m_FakeStartBall.SetActive(false);

            var totalBalls = m_BallLinePreviewData.NumberBalls;
            Vector3 startDirect = Vector3.one;
            for (int i = 0; i < totalBalls; i++)
            {
                var clone = PrefabHelper.Clone(prefab);
                var objID = clone.GetInstanceID();
                clone.transform.SetParent(m_ParentObj);
                clone.transform.position = m_StartPoint;
                var spr = clone.GetComponent<SpriteRenderer>();

                Components.MapIsActive.Add(objID, new IsActiveComponent(clone, false));
                Components.MapTransform.Add(objID, new TransformComponent(clone.transform));
                Components.MapPreviewBall.Add(objID, new PreviewBallComponent(startDirect, spr));
            }
            m_ListObjID = Components.MapPreviewBall.GetArrayObjID();
            m_IsShowAllBalls = false;
            m_IsDragNavBar = false;
            m_IsHaveDirection = false;

            // Read only here, so a later SetModeData changes neither the angle limits nor the pool
            // size.
            m_MinAngle = m_BallLinePreviewData.AngleMin;
            m_MaxAngle = 180f - m_MinAngle;
            // Three quarters of the camera's half width: orthographicSize 5 and aspect 0.5625 give
            // about 2.11 world units.
            m_lineXBallCount = m_Camera.orthographicSize * m_Camera.aspect * 0.75f;

            m_AddBallFxTxt = m_AddBallFx.GetComponent<Text>();

            m_TutorialHand.gameObject.SetActive(false);
        }

        public void BehaviourFixedUpdate(float deltaTime)
        {

        }

        /// <summary>
        /// Skips everything unless previewing, playing, shooting is unlocked and the tutorial skill
        /// step is not running. Then each held frame recomputes the aim and lays out the preview,
        /// and the first released frame after a valid aim fires the shot.
        /// </summary>
        public void BehaviourUpdate()
        {
            if (m_State != State.SHOW_PREVIEW || !m_IsPlaying)
            {
                return;
            }

            if (m_BallData.IsLockShoot)
            {
                return;
            }

            if (Systems.Tutorial.IsTutSkill())
            {
                return;
            }

            bool isShowPreview = false;
            Vector3 direct = Vector3.right;

            // Held: a touch inside the preview area above the launch point aims at that point.
            // Otherwise the navigator aims while it is being dragged, and any other position shows
            // no preview.
            if (IsClickDown())
            {
                var clickPos = GetClickPos();
                clickPos.z = 0;
                isShowPreview = true;
                if (m_PreviewArea.bounds.Contains(clickPos) && clickPos.y > m_StartPoint.y)
                {
                    // A navigator drag wins over a touch in the area: the preview is hidden and
                    // the angle keeps its last value.
                    if (m_IsDragNavBar)
                    {
                        isShowPreview = false;
                    }
                    else
                    {
                        direct = clickPos - m_StartPoint;
                        // Vector3.Angle is unsigned, but the click is above the launch point, so 0
                        // to 180 maps onto the upper half plane.
                        angle = Vector3.Angle(direct, Vector3.right);
                        m_IsScreenDirect = true;
                    }
                }
                else if (m_IsDragNavBar)
                {
                    // Acos turns the navigator value into an angle from the right axis: -0.5 gives
                    // 120°.
                    angle = Mathf.Rad2Deg * Mathf.Acos(m_NavBarValue);
                    m_IsScreenDirect = false;
                }
                else
                {
                    isShowPreview = false;
                }
                // Clamped to the limits and rebuilt as a unit vector. With limits 15 and 165, a
                // click at 5° becomes (0.966, 0.259).
                angle = Mathf.Min(angle, m_MaxAngle);
                angle = Mathf.Max(angle, m_MinAngle);

                float limitAngle = Mathf.Deg2Rad * angle;
                float x = Mathf.Cos(limitAngle);
                float y = Mathf.Sin(limitAngle);
                direct = new Vector3(x, y, 0);
                m_StartDirect = direct;

                // Check First Shoot
                m_IsHaveDirection = isShowPreview;
            }
            else if (m_IsHaveDirection)
            {
                bool isCheckShoot = false;
                // Outside the tutorial any release shoots. Inside it the aim must be within 2.5°
                // of the target direction; otherwise the navigator is reset and m_IsHaveDirection
                // stays true, so every later idle frame repeats this check.
                if (Systems.Tutorial.IsDoneTutorial())
                {
                    isCheckShoot = true;
                }
                else
                {
                    Vector3 targetDirect = Systems.Tutorial.GetTargetDirect();
                    float tutAngle = Vector3.Angle(m_StartDirect, targetDirect);
                    if (Mathf.Abs(tutAngle) < 2.5f)
                    {
                        isCheckShoot = true;
                    }
                }

                if (isCheckShoot)
                {
                    if (Systems.Tutorial.IsRunTutorial())
                    {
                        Systems.Tutorial.controller.HideTutorialHand();
                        Systems.Tutorial.controller.ShowCloneBallsBack();
                    }

                    // Leaving SHOW_PREVIEW before raising the shot stops aiming until
                    // TEST_NEXT_TURN, SKILL_UNDO_SHOT or CONTINUE_AFTER_LOSE restores it.
                    m_State = State.NO_PREVIEW;
                    m_FakeStartBall.SetActive(false);
                    m_EventController.RaiseEvent(GameEvent.TEST_SHOT_BALL, this, m_StartPoint, m_StartDirect);
                    if (m_IsScreenDirect)
                    {
                        m_InScreenDirectCount++;
                    }
                    else
                    {
                        m_NavBarDirectCount++;
                    }
                }
                else
                {
                    m_NavBarController.ResetValue();
                }
            }
            else
            {
                // No input and no pending aim: the navigator is reset on each idle frame.
                m_NavBarController.ResetValue();
            }

            if (isShowPreview)
            {
                // Visibility is applied before the layout, which then deactivates balls past the
                // bounce limit.
                SetActiveAllBalls(true);
                ShowBallLinePreview(direct);

                if (Systems.Tutorial.IsRunTutorial())
                {
                    Vector3 tutorialBallPath = Systems.Tutorial.GetTargetDirect();
                    bool isRightDirect = ShowArrow(direct, tutorialBallPath, direct, m_TutorialArrow);
                    ShowArrow(direct, tutorialBallPath, tutorialBallPath, m_TutorialArrowTarget);
                    Systems.Tutorial.controller.ShowTextHand(isRightDirect);
                    Systems.Tutorial.controller.TempHideDark();
                }

                // The first shown preview hides the tutorial hand and records that step as done.
                if (!Systems.Tutorial.IsDoneTutorialHand())
                {
                    m_TutorialHand.gameObject.SetActive(false);
                    Systems.Tutorial.SetDoneTutorialHand();
                }
            }
            else
            {
                // Without a preview the aim arrow hides. The target arrow remains only while still
                // aiming in the tutorial.
                SetActiveAllBalls(false);
                HideArrow();

                if (m_State == State.SHOW_PREVIEW)
                {
                    if (Systems.Tutorial.IsRunTutorial())
                    {
                        Vector3 tutorialBallPath = Systems.Tutorial.GetTargetDirect();
                        ShowArrow(direct, tutorialBallPath, tutorialBallPath, m_TutorialArrowTarget);
                        Systems.Tutorial.controller.ShowTextHand(false);
                        Systems.Tutorial.controller.TempShowDark();
                    }
                    else
                    {
                        HideArrowTarget();
                    }
                }
                else
                {
                    HideArrowTarget();
                }
            }
        }
        #endregion

        /// <summary>
        /// Radius, collision mask and spacing are read at every layout. Pool size and angle limits
        /// were fixed in BehaviourStart.
        /// </summary>
        public void SetModeData(BallData ballData, BallLinePreviewData ballLineData)
        {
            m_BallData = ballData;
            m_BallLinePreviewData = ballLineData;
        }

        public Vector3 GetFakeBallPos()
        {
            return m_FakeStartBall.transform.position;
        }

        #region Function
        /// <summary>
        /// Puts the launch point just above the bottom edge of the preview box: the box centre y,
        /// minus half its height, plus 1.1 ball radii. A centre y of -4, height 2 and radius 0.2
        /// give y = -4.78. The y is copied to GamePlayData, and the whole point to the tutorial
        /// system.
        /// </summary>
        private void ResetStartPos()
        {
            m_StartPoint = m_PreviewArea.transform.position + (Vector3)m_PreviewArea.offset;
            m_StartPoint.y -= m_PreviewArea.size.y * 0.5f;
            m_StartPoint.y += m_BallData.Radius * 1.1f;
            m_StartPoint.z = 0;

            // Save to share with Record
            m_GamePlayData.StartPosY = m_StartPoint.y;
            if (m_BallLinePreviewData.IsRandomStartPos)
            {
                // Picks x within [-limit, limit]: a box width of 6 and radius 0.2 give limit 2.7.
                float limit = m_PreviewArea.size.x * 0.5f - (m_BallData.Radius * 1.5f);
                m_StartPoint.x = Random.Range(-limit, limit);
            }
            // Set Ball Start pos
            Systems.Tutorial.startShootPos = m_StartPoint;
        }

        /// <summary>
        /// Lays the pool out as a chain. Each ball starts where the previous one ended, moves
        /// Distance2Balls along the current direction through MoveBallCircleCastLoop, and passes on
        /// its outgoing direction, so one bounce bends the rest of the line.
        /// </summary>
        private void ShowBallLinePreview(Vector3 direct)
        {
            // IsCollideAll chooses whether the preview bounces off everything in CollideLayerAll
            // or only off CollideLayerWall.
            var mask = m_BallLinePreviewData.IsCollideAll ? m_BallLinePreviewData.CollideLayerAll : m_BallLinePreviewData.CollideLayerWall;
            var radiusBall = m_BallData.Radius;
            var total = m_ListObjID.Length;
            var distance2Balls = m_BallLinePreviewData.Distance2Balls;
            var ballPos = m_StartPoint;
            int ballsAfterReflect = m_BallLinePreviewData.BallsAfterReflect;
            int maxBall = total;
            m_IsHaveReflect = false;
            // After a bounce only BallsAfterReflect more indices stay active. With 30 balls, 5
            // after reflect and the bounce at i = 8, indices 9 to 12 show and 13 to 29 are hidden
            // but still positioned.
            for (int i = 1; i < total; i++)
            {
                var objID = m_ListObjID[i];
                if (i < maxBall)
                {
                    Components.MapIsActive.Get(objID).Value = true;
                }
                else
                {
                    Components.MapIsActive.Get(objID).Value = false;
                }

                var previewData = Components.MapPreviewBall.Get(objID);
                previewData.Direct = direct.normalized;
                direct = MoveBallCircleCastLoop(objID, ballPos, distance2Balls, radiusBall, mask);

                var transform = Components.MapTransform.Get(objID).Value;
                ballPos = transform.position;
                // Each preview ball is turned to face its travel direction.
                transform.up = direct;

                if (m_IsHaveReflect && maxBall > i + ballsAfterReflect)
                {
                    maxBall = i + ballsAfterReflect;
                }
            }
        }

        /// <summary>
        /// Acts only when visibility changes. It then toggles the entries from index 1 on, and
        /// gives every entry the currently selected ball sprite, so a skin picked in the shop
        /// appears the next time the preview opens.
        /// </summary>
        private void SetActiveAllBalls(bool isActive)
        {
            if (isActive != m_IsShowAllBalls)
            {
                var totalBalls = m_ListObjID.Length;
                for (int i = 1; i < totalBalls; i++)
                {
                    var objID = m_ListObjID[i];
                    Components.MapIsActive.Get(objID).Value = isActive;
                }

                m_IsShowAllBalls = isActive;

                for (int i = 0; i < totalBalls; i++)
                {
                    var objID = m_ListObjID[i];
                    var previewData = Components.MapPreviewBall.Get(objID);
                    if (previewData.Renderer.sprite != m_BallsPrefabData.currentSprite)
                    {
                        previewData.Renderer.sprite = m_BallsPrefabData.currentSprite;
                    }
                }
            }
        }

        /// <summary>
        /// True when |f1| lies strictly within delta of |f2|: -0.7 and 0.72 with delta 0.6 pass,
        /// 0.1 and 0.9 do not.
        /// </summary>
        bool IsAbsNearEqual(float f1, float f2, float delta)
        {
            f1 = Mathf.Abs(f1);
            f2 = Mathf.Abs(f2);
            return f1 > f2 - delta && f1 < f2 + delta;
        }

        /// <summary>
        /// Moves one ball deltaMove units from curPos along its stored direction, casting a circle
        /// of the ball radius and reflecting off the nearest surface that faces it. The ball's
        /// transform receives the final position, and the return value is the direction after any
        /// bounce. After five passes the loop stops, leaving the ball at the curPos it was given.
        /// </summary>
        private Vector3 MoveBallCircleCastLoop(int ballObjID, Vector3 curPos, float deltaMove, float radius, int layer)
        {
            var ball = Components.MapTransform.Get(ballObjID).Value;
            var direct = Components.MapPreviewBall.Get(ballObjID).Direct;
            int total = 0;
            int loop = 0;
            Vector3 resultPos = curPos;

            do
            {
                loop++;
                if (loop > 5)
                {
                    break;
                }

                // Once the layout has bounced, no cast runs. Later balls keep total at 0 and move
                // straight, while the bouncing call's next pass re-examines the stored hits
                // against the reflected direction.
                if (!m_IsHaveReflect)
                {
                    total = Physics2D.CircleCastNonAlloc(curPos, radius, direct, m_Hits, deltaMove, layer);
                }

                if (total > 0)
                {
                    var hit = m_Hits[0];
                    var hitNormal = hit.normal;
                    var hitCenter = hit.centroid;
                    float hitDistance = hit.distance;

                    int processHit = 0;
                    for (int i = 0; i < total; i++)
                    {
                        // Only surfaces facing against the travel direction count. Hits whose
                        // normal is within 90° of it are ignored.
                        if (Vector3.Angle(m_Hits[i].normal, direct) >= 90)
                        {
                            var hitGameObjectID = m_Hits[i].collider.gameObject.GetInstanceID();
                            var hitGameNormal = m_Hits[i].normal;
                            // For colliders registered in MapHitPoint, a near-diagonal normal is
                            // snapped to exactly 45°: (0.6, 0.8) passes the 0.6 tolerance, x
                            // becomes 0.8, and it normalizes to (0.707, 0.707).
                            if (Components.MapHitPoint.IsContain(hitGameObjectID) && IsAbsNearEqual(hitGameNormal.x, hitGameNormal.y, 0.6f))
                            {
                                hitGameNormal.x = Mathf.Sign(hitGameNormal.x) * Mathf.Abs(hitGameNormal.y);
                                hitGameNormal = hitGameNormal.normalized;
                            }

                            // The first counting hit fixes the distance. Later hits at exactly
                            // that distance add their normals and centroids, so a corner with
                            // normals (1,0) and (0,1) reflects off (1,1).
                            if (processHit == 0)
                            {
                                hitDistance = m_Hits[i].distance;
                                hitNormal = hitGameNormal;
                                hitCenter = m_Hits[i].centroid;
                                processHit++;
                            }
                            else if (hitDistance == m_Hits[i].distance)
                            {
                                hitNormal += hitGameNormal;
                                hitCenter += m_Hits[i].centroid;
                                processHit++;
                            }
                        }
                    }

                    // No facing hit: the full step is taken straight.
                    if (processHit == 0)
                    {
                        resultPos = curPos + direct * deltaMove;
                        break;
                    }

                    // The next pass starts from the averaged cast centre at contact. A 0.5 step
                    // that hits at 0.2 therefore continues 0.3 along the reflected direction.
                    hitCenter /= processHit;
                    direct = Vector3.Reflect(direct, hitNormal.normalized).normalized;
                    m_IsHaveReflect = true;
                    // The remaining step shrinks by the distance of the first hit that counted.
                    deltaMove -= hitDistance;
                    curPos = hitCenter;
                }
                else
                {
                    resultPos = curPos + direct * deltaMove;
                    break;
                }
            } while (total > 0);

            ball.position = resultPos;

            return direct;
        }

        /// <summary>
        /// Unity reports the first touch as mouse button 0 by default, so this covers touch screens
        /// as well.
        /// </summary>
        private bool IsClickDown()
        {
            return Input.GetMouseButton(0);
        }

        /// <summary>
        /// Prefers the first touch, else the mouse. The result's z comes from the camera, so
        /// BehaviourUpdate zeroes it before the bounds test.
        /// </summary>
        private Vector3 GetClickPos()
        {
            if (Input.touchCount > 0)
            {
                return m_Camera.ScreenToWorldPoint(Input.GetTouch(0).position);
            }
            return m_Camera.ScreenToWorldPoint(Input.mousePosition);
        }

        /// <summary>
        /// Cosine of the launch angle, used only while m_IsDragNavBar is true.
        /// </summary>
        public void SetNavBarValue(float value)
        {
            m_NavBarValue = value;
        }

        public void SetDragNavBar(bool value)
        {
            m_IsDragNavBar = value;
        }

        /// <summary>
        /// Converts world to screen through Camera.main, then screen to the parent rect's local
        /// space through the given camera. The label's scale is reset to 1.
        /// </summary>
        void SetRectTransformPosition(RectTransform rectT, Vector3 worldPos, Camera camera)
        {
            Vector2 screenPosition = Camera.main.WorldToScreenPoint(worldPos);
            Vector2 rectTransformPosition;
            RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)rectT.parent, screenPosition, camera, out rectTransformPosition);
            rectT.anchoredPosition = rectTransformPosition;
            rectT.localScale = new Vector3(1f, 1f, 1f);
        }

        /// <summary>
        /// Places the ball count label on the side with more room: a launch x above
        /// m_lineXBallCount puts it 0.25 to the left, otherwise 0.25 to the right, both 0.12 up.
        /// </summary>
        private Vector3 CalculateBallCountPos(Vector3 startPoint)
        {
            if (startPoint.x > m_lineXBallCount)
            {
                return startPoint + new Vector3(-0.25f, 0.12f);
            }
            else
            {
                return startPoint + new Vector3(0.25f, 0.12f);
            }
        }

        /// <summary>
        /// Pops the "+N" label from the ball count position. It starts flat (x scale 0) at alpha
        /// 0.8, then over m_AddBallFxTime grows to full scale along m_AddBallCurve while fading to
        /// 0 and rising by m_AddBallYPosDes; the later tweens are joined, so all three run at once.
        /// </summary>
        private void ShowAddBallTxtFx(RectTransform ballCountRect, int ballAdded)
        {
            if (ballAdded < 1)
                return;

            m_AddBallFx.gameObject.SetActive(true);
            m_AddBallFx.anchoredPosition = ballCountRect.anchoredPosition;
            Color temp = m_AddBallFxTxt.color;
            temp.a = 0.8f;
            m_AddBallFxTxt.color = temp;
            m_AddBallFxTxt.text = "+ " + ballAdded;
            m_AddBallFx.localScale = new Vector3(0, 1, 1);

            Sequence seq = DOTween.Sequence();
            seq.Append(m_AddBallFx.DOScale(Vector3.one, m_AddBallFxTime).SetEase(m_AddBallCurve));
            seq.Join(m_AddBallFxTxt.DOFade(0, m_AddBallFxTime));
            float desPosY = m_AddBallFx.anchoredPosition.y + m_AddBallYPosDes;
            seq.Join(m_AddBallFx.DOAnchorPosY(desPosY, m_AddBallFxTime));
            seq.Play();
        }

        void CheckShowTutorialHand()
        {
            // Starts only while the hand step is unfinished and the hand is hidden, so repeated
            // TEST_START_NEW events do not stack sequences.
            if (!Systems.Tutorial.IsDoneTutorialHand() && !m_TutorialHand.gameObject.activeSelf)
            {
                m_TutorialHand.gameObject.SetActive(true);
                TutorialHandConfig config = m_TutorialHandConfig;
                Sequence seq = DOTween.Sequence();
                //Scale
                Vector3 scaleTo = config.scaleBig;
                // The scale target is relative to the hand's current scale.
                scaleTo.x *= m_TutorialHand.localScale.x;
                scaleTo.y *= m_TutorialHand.localScale.y;
                scaleTo.z = 1; // Hand UI z = 1;
                var scaleTween = m_TutorialHand.DOScale(scaleTo, config.scaleToBigTime).SetEase(config.scaleAnimCurve);

                //Position
                float movePosX = CameraHelper.MainCamHalfWidth * 0.5f;
                TransformHelper.SetX(m_TutorialHand, -movePosX);
                var moveTween = m_TutorialHand.DOMoveX(movePosX, config.moveTime).SetEase(config.moveAnimCurve);

                seq.Append(scaleTween);
                seq.Append(moveTween);
                seq.SetLoops(int.MaxValue);
                seq.Play();
            }
        }

        #region Tutorial

        /// <summary>
        /// Returns false without showing anything if either arrow is unassigned. Otherwise it
        /// compares aim and target in the xy plane: within 2.5° it shows child 1 and returns true,
        /// else it shows child 0. The arrow sits on the launch ball pointing along arrowDirect, so
        /// one method serves both the aim arrow and the target arrow.
        /// </summary>
        bool ShowArrow(Vector3 direct, Vector3 targetDirect, Vector3 arrowDirect, Transform arrow)
        {
            if (m_TutorialArrow == null || m_TutorialArrowTarget == null)
            {
                return false;
            }

            arrow.gameObject.SetActive(true);
            direct.z = 0;
            targetDirect.z = 0;
            direct = direct.normalized;
            targetDirect = targetDirect.normalized;
            var angle = Vector3.Angle(direct, targetDirect);
            bool isRightDirect;
            if (Mathf.Abs(angle) < 2.5f)
            {
                arrow.GetChild(0).gameObject.SetActive(false);
                arrow.GetChild(1).gameObject.SetActive(true);
                isRightDirect = true;
            }
            else
            {
                arrow.GetChild(0).gameObject.SetActive(true);
                arrow.GetChild(1).gameObject.SetActive(false);
                isRightDirect = false;
            }
            arrow.up = arrowDirect;
            arrow.position = m_FakeStartBall.transform.position;

            return isRightDirect;
        }

        void HideArrow()
        {
            if (m_TutorialArrow == null)
            {
                return;
            }
            m_TutorialArrow.gameObject.SetActive(false);
        }

        void HideArrowTarget()
        {
            if (m_TutorialArrowTarget == null)
            {
                return;
            }
            m_TutorialArrowTarget.gameObject.SetActive(false);
        }
        #endregion
        #endregion

        #region Inner
        enum State
        {
            NO_PREVIEW,
            SHOW_PREVIEW,
            PAUSE_PREVIEW
        }
        #endregion
    }
}
