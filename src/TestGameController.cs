/*
 * Test harness that sets the game's time scale and a state label from game events. Pausing sets
 * the time scale to 0, resuming or starting a new game sets it to 1, and slow motion sets it to
 * 0.1. Win and game over write a message, which a new game or the continue offer clears.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORLAVIA
{
    public class TestGameController : MonoBehaviour, IEventListener, IEventBehaviour
    {
        [SerializeField] private Text m_UITextState;
        [SerializeField] private Button m_ContinueBtn;
        [SerializeField] private GameObject m_ParentHitPoint;
        [SerializeField] private GameObject m_ParentObs;

        private EventController m_Event;

        public void OnEventRaise(GameEvent gameEvent, object sender, params object[] param)
        {
            switch (gameEvent)
            {
                case GameEvent.TEST_START_NEW:
                    {
                        Time.timeScale = 1;
                        this.m_UITextState.text = string.Empty;
                    }
                    break;
                case GameEvent.TEST_PAUSE:
                    {
                        Time.timeScale = 0;
                    }
                    break;
                case GameEvent.TEST_RESUME:
                    {
                        Time.timeScale = 1;
                    }
                    break;
                case GameEvent.TEST_SLOW:
                    {
                        Time.timeScale = 0.1f;
                    }
                    break;
                case GameEvent.TEST_GAME_OVER:
                    {
                        this.m_UITextState.text = "GAME OVER";
                    }
                    break;
                case GameEvent.TEST_WIN:
                    {
                        this.m_UITextState.text = "GAME WIN";
                    }
                    break;
                case GameEvent.SHOW_CONTINUE:
                    {
                        this.m_UITextState.text = string.Empty;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The label is cleared at start so that no state text shows before the first event.
        /// </summary>
        public void BehaviourStart(EventController eventController)
        {
            this.m_UITextState.text = string.Empty;
            this.m_Event = eventController;
        }

        public void BehaviourUpdate()
        {
        }

        public void BehaviourFixedUpdate(float deltaTime)
        {
        }

        /// <summary>
        /// Shows the continue button while hiding the hit-point and obstacle parents, or the
        /// reverse when value is false.
        /// </summary>
        private void ShowContinue(bool value)
        {
            this.m_ParentHitPoint.SetActive(!value);
            this.m_ParentObs.SetActive(!value);
            this.m_ContinueBtn.gameObject.SetActive(value);
        }
    }
}
