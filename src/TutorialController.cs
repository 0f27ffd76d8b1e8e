/*
 * Runs tutorial overlays over the game UI: dark overlays sharing one CanvasGroup, copies of UI
 * buttons lifted above them, hint panels and a looping hand demo. BehaviourStart registers the
 * instance as Systems.Tutorial's controller and places the shoot overlay. SKILL_LIGHTNING and
 * SKILL_ADD_BALLS destroy the current copy and call the next Systems.Tutorial step, the latter
 * after hiding its hint and waiting one second.
 */
using System.Collections;
using Archon.SwissArmyLib.Events;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace DORLAVIA
{
    public class TutorialController : MonoBehaviour, IEventListener, IEventBehaviour
    {
        private EventController m_Event;

        [SerializeField] private RectTransform m_TutPanel;
        [SerializeField] private CanvasGroup m_AlphaGroup;
        [SerializeField] private RectTransform m_DarkShoot;

        [SerializeField] private RectTransform m_DarkAll;
        [SerializeField] private Transform m_PlayArea;

        [SerializeField] private GameObject m_SkillLightning;
        [SerializeField] private GameObject m_SkillAddBall;
        [SerializeField] private GameObject m_BallsBack;

        [SerializeField] private RectTransform m_TutorialHand;
        [SerializeField] private TutorialHandConfig m_TutorialHandConfig;

        [SerializeField] private RectTransform m_RectTextTouchShoot;
        private Text m_TextTouchShoot;

        [SerializeField] private RectTransform m_TutSkillLightning;
        [SerializeField] private RectTransform m_TutSkillAddBall;

        /// <summary>
        /// Latest copy from CloneObjectToTutorialCanvas; each call replaces it.
        /// </summary>
        private GameObject m_CloneObj;
        /// <summary>
        /// Null when no hand loop exists; ShowTextHand does nothing then.
        /// </summary>
        private Sequence m_TweenTutHand;

        private GameObject m_CloneBallsBack;

        public void OnEventRaise(GameEvent gameEvent, object sender, params object[] param)
        {
            // Ignores every event once the tutorial is done.
            if (Systems.Tutorial.IsDoneTutorial()) return;

            switch (gameEvent)
            {
                case GameEvent.SKILL_LIGHTNING:
                    PrefabHelper.Destroy(m_CloneObj);
                    Systems.Tutorial.ShowTutSkillAddBall();
                    break;

                case GameEvent.SKILL_ADD_BALLS:
                    PrefabHelper.Destroy(m_CloneObj);
                    m_TutSkillAddBall.gameObject.SetActive(false);

                    TempHideDark();
                    // WaitForSeconds counts scaled time and the coroutine runs on this component,
                    // so deactivating its GameObject within that second drops the call.
                    StartCoroutine(IEDelayRun(1, () => { Systems.Tutorial.ShowTutAimShoot(true); }));
                    break;
            }
        }

        private IEnumerator IEDelayRun(float time, System.Action action)
        {
            yield return new WaitForSeconds(time);
            action.Invoke();
        }

        /// <summary>
        /// Keeps the controller, registers this instance with Systems.Tutorial and places the shoot
        /// overlay once, converting the play area's world position to screen pixels and then to the
        /// overlay parent's local space with the main camera.
        /// </summary>
        public void BehaviourStart(EventController eventController)
        {
            m_Event = eventController;

            Systems.Tutorial.controller = this;

            var cam = CameraHelper.MainCam;
            Vector2 anchorPoint;
            var screenVector = cam.WorldToScreenPoint(m_PlayArea.position);

            RectTransformUtility.ScreenPointToLocalPointInRectangle(m_DarkShoot.parent as RectTransform, screenVector,
                cam, out anchorPoint);
            m_DarkShoot.anchoredPosition = anchorPoint;
        }


        public void BehaviourUpdate()
        {
        }

        public void BehaviourFixedUpdate(float deltaTime)
        {
        }

        /// <summary>
        /// Also restores full opacity, undoing any TempHideDark.
        /// </summary>
        public void ShowDarkShoot()
        {
            m_AlphaGroup.alpha = 1;

            m_DarkShoot.gameObject.SetActive(true);
            m_DarkAll.gameObject.SetActive(false);
        }

        public void ShowDarkAll()
        {
            m_AlphaGroup.alpha = 1;

            m_DarkShoot.gameObject.SetActive(false);
            m_DarkAll.gameObject.SetActive(true);
        }

        /// <summary>
        /// Puts the hint at the copy's anchored position plus (52, 35): a copy at (100, -400) gives
        /// (152, -365).
        /// </summary>
        public void ShowCloneSkillLightning()
        {
            var clone = CloneObjectToTutorialCanvas(m_SkillLightning, m_TutPanel);
            var pos = clone.anchoredPosition;
            pos.x += 52;
            pos.y += 35;
            m_TutSkillLightning.anchoredPosition = pos;
            m_TutSkillLightning.gameObject.SetActive(true);
        }

        public void ShowCloneSkillAddBall()
        {
            m_TutSkillLightning.gameObject.SetActive(false);

            var clone = CloneObjectToTutorialCanvas(m_SkillAddBall, m_TutPanel);
            var pos = clone.anchoredPosition;
            pos.x -= 52;
            pos.y += 35;
            m_TutSkillAddBall.anchoredPosition = pos;
            m_TutSkillAddBall.gameObject.SetActive(true);
        }


        /// <summary>
        /// Grows the hand from scale1 to scale2, slides it from x1 to x2 and back, snaps it to the
        /// start and repeats; one pass lasts scaleTime + 2 × moveTime, e.g. 0.3 + 2 × 0.5 = 1.3 s.
        /// </summary>
        public void ShowTutHandTouchHold()
        {
            m_TutorialHand.gameObject.SetActive(true);

            // Kill(true) finishes the earlier loop first, playing or paused, so a second call never
            // leaves two sequences driving the same hand.
            if (m_TweenTutHand != null)
            {
                m_TweenTutHand.Kill(true);
                m_TweenTutHand = null;
            }

            var handConfig = m_TutorialHandConfig;

            var seq = DOTween.Sequence();

            var pos = m_PlayArea.position;
            pos.y += handConfig.handPosY;
            // Only the vertical spot follows the play area; x starts at the fixed config value x1.
            var canvasPos = m_TutorialHand.WorldToCanvasPos(CameraHelper.MainCam, pos);
            m_TutorialHand.localScale = handConfig.scale1;

            m_TutorialHand.rotation = Quaternion.identity;
            TransformHelper.SetAnchorPosX(m_TutorialHand, handConfig.x1);
            TransformHelper.SetAnchorPosY(m_TutorialHand, canvasPos.y);


            m_RectTextTouchShoot.gameObject.SetActive(true);
            pos = m_PlayArea.position;
            pos.y += handConfig.textTouchPosY;
            canvasPos = m_RectTextTouchShoot.WorldToCanvasPos(CameraHelper.MainCam, pos);
            // Halfway along the hand's path: x1 = -150 and x2 = 250 give 50.
            TransformHelper.SetAnchorPosX(m_RectTextTouchShoot, (handConfig.x1 + handConfig.x2) * 0.5f);
            TransformHelper.SetAnchorPosY(m_RectTextTouchShoot, canvasPos.y);

            m_TextTouchShoot = m_RectTextTouchShoot.gameObject.GetComponent<Text>();
            // Must run after m_TextTouchShoot is assigned; any earlier tween was killed above, so
            // nothing changes here.
            ShowTextHand(false);


            var tween1 = m_TutorialHand.DOScale(handConfig.scale2, handConfig.scaleTime).SetEase(handConfig.scaleEase);
            var tween2 = m_TutorialHand.DOAnchorPosX(handConfig.x2, handConfig.moveTime).SetEase(handConfig.moveEase);
            var tween3 = m_TutorialHand.DOAnchorPosX(handConfig.x1, handConfig.moveTime).SetEase(handConfig.moveEase);

            seq.Append(tween1);
            seq.Append(tween2);
            seq.Append(tween3);

            // A finite count that acts as endless; the Kill at the top of this method or in
            // HideTutorialHand ends it.
            seq.SetLoops(int.MaxValue);

            // For a sequence a step is one loop, so each pass restarts from scale1 at x1.
            seq.OnStepComplete(() =>
            {
                m_TutorialHand.localScale = handConfig.scale1;
                TransformHelper.SetAnchorPosX(m_TutorialHand, handConfig.x1);
            });

            m_TweenTutHand = seq;

            seq.Play();

            m_TextTouchShoot.text = m_TutorialHandConfig.strTouchHold;
        }

        /// <summary>
        /// true pauses the loop where it stands and shows the release text, false resumes it with
        /// the hold text; repeat calls with the same flag, or calls with no sequence, change
        /// nothing.
        /// </summary>
        public void ShowTextHand(bool isShouldRelease)
        {
            if (isShouldRelease)
            {
                if (m_TweenTutHand != null && m_TweenTutHand.IsPlaying())
                {
                    m_TweenTutHand.Pause();
                    m_TextTouchShoot.text = m_TutorialHandConfig.strReleaseShoot;
                }
            }
            else
            {
                if (m_TweenTutHand != null && m_TweenTutHand.IsPlaying() == false)
                {
                    m_TweenTutHand.Play();
                    m_TextTouchShoot.text = m_TutorialHandConfig.strTouchHold;
                }
            }
        }

        /// <summary>
        /// Leaves the overlay active but fully transparent via TempHideDark.
        /// </summary>
        public void HideTutorialHand()
        {
            if (m_TweenTutHand != null)
            {
                // Killed whether playing or paused by ShowTextHand.
                m_TweenTutHand.Kill(true);

                m_TweenTutHand = null;
            }

            m_TutorialHand.gameObject.SetActive(false);
            m_RectTextTouchShoot.gameObject.SetActive(false);
            TempHideDark();
        }


        /// <summary>
        /// The helper also stores this copy in m_CloneObj, so a later skill event passes it to
        /// PrefabHelper.Destroy as well.
        /// </summary>
        public void ShowCloneBallsBack()
        {
            m_CloneBallsBack = CloneObjectToTutorialCanvas(m_BallsBack, m_TutPanel).gameObject;
            m_CloneBallsBack.SetActive(true);
        }

        /// <summary>
        /// Nulling the field makes a second call do nothing.
        /// </summary>
        public void HideCloneBallsBack()
        {
            if (m_CloneBallsBack != null)
            {
                PrefabHelper.Destroy(m_CloneBallsBack);
                m_CloneBallsBack = null;
            }
        }


        /// <summary>
        /// Copies rootObj under tutPanel at its world position and size, moves it to last sibling
        /// so it draws above the panel's other children, activates it and records it in m_CloneObj;
        /// rootObj needs a RectTransform.
        /// </summary>
        private RectTransform CloneObjectToTutorialCanvas(GameObject rootObj, RectTransform tutPanel)
        {
            var obj = PrefabHelper.Clone(rootObj);
            obj.transform.SetParent(tutPanel);
            obj.transform.localScale = Vector3.one;
            obj.transform.position = rootObj.transform.position;

            var rootObjRect = rootObj.GetComponent<RectTransform>();
            var rectTransform = obj.GetComponent<RectTransform>();
            rectTransform.sizeDelta = rootObjRect.sizeDelta;

            m_CloneObj = obj;

            rectTransform.SetAsLastSibling();

            obj.SetActive(true);
            return rectTransform;
        }

        /// <summary>
        /// Blinks the overlay over one second (1 → 0 → 1, 0.5 s each); the sequence isn't stored,
        /// so nothing here stops it and other alpha changes in that second are overwritten.
        /// </summary>
        public void TweenChangeDark()
        {
            m_AlphaGroup.alpha = 1;
            var seq = DOTween.Sequence();
            var tween1 = DOTween.To(() => { return m_AlphaGroup.alpha; }, x => { m_AlphaGroup.alpha = x; }, 0f, 0.5f);
            var tween2 = DOTween.To(() => { return m_AlphaGroup.alpha; }, x => { m_AlphaGroup.alpha = x; }, 1f, 0.5f);
            seq.Append(tween1);
            seq.Append(tween2);
            seq.Play();
        }

        /// <summary>
        /// Opacity only: the overlays stay active, and CanvasGroup alpha does not change
        /// blocksRaycasts.
        /// </summary>
        public void TempHideDark()
        {
            m_AlphaGroup.alpha = 0f;
        }

        public void TempShowDark()
        {
            m_AlphaGroup.alpha = 1;
        }

        /// <summary>
        /// Copies in m_CloneObj and m_CloneBallsBack are not removed.
        /// </summary>
        public void HideAll()
        {
            m_DarkShoot.gameObject.SetActive(false);
            m_DarkAll.gameObject.SetActive(false);
            m_TutSkillLightning.gameObject.SetActive(false);
            m_TutSkillAddBall.gameObject.SetActive(false);

            HideTutorialHand();
        }
    }
}
