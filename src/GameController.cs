/*
 * Switches between the three game modes and drives game start, menu return and time scale from
 * events. A tab event activates one of the level, classic or 100-ball controllers and pushes that
 * mode's ball and line data to the ball, line preview and skill controllers. Play-type events
 * start a coroutine that waits three frames, enables the walls and raises TEST_START_NEW then
 * TEST_RESUME, which this same class handles to reset the status text and time scale.
 * BehaviourStart must run before those events, since the coroutine raises through the stored
 * m_Event. The EasyButtons [Button] methods let the time scale be changed from the inspector.
 */
using System;
using System.Collections;
using EasyButtons;
using UnityEngine;
using UnityEngine.UI;

namespace DORLAVIA
{
	public class GameController : MonoBehaviour, IEventListener, IEventBehaviour
	{
		/// <summary>
		/// Per-mode bundle of ball settings and aim-line preview settings, one instance per mode.
		/// </summary>
		[Serializable]
		public class GameModeData
		{
			public BallData ballData;

			public BallLinePreviewData ballLineData;
		}

		[SerializeField]
		private Text m_UITextState;

		[SerializeField]
		private Button m_ContinueBtn;

		[SerializeField]
		private GameObject m_ParentHitPoint;

		[SerializeField]
		private GameObject m_ParentObs;

		[SerializeField]
		private GameModeData m_LevelModeData;

		[SerializeField]
		private GameModeData m_ClassicModeData;

		[SerializeField]
		private GameModeData m_Balls100ModeData;

		[SerializeField]
		private LevelController m_Level;

		[SerializeField]
		private ClassicController m_Classic;

		[SerializeField]
		private OneHundredBallController m_OneHundredBall;

		[SerializeField]
		private BallController m_BallController;

		[SerializeField]
		private BallLinePreviewController m_BallLineController;

		[SerializeField]
		private SkillController m_SkillController;

		[SerializeField]
		private GameObject m_Walls;

		private EventController m_Event;

		private bool m_IsPlaying;

		public void OnEventRaise(GameEvent gameEvent, object sender, params object[] param)
		{
			switch (gameEvent)
			{
			case GameEvent.TEST_START_NEW:
				// Restores normal speed after a pause (0) or slow motion (0.1).
				Time.timeScale = 1f;
				m_UITextState.text = string.Empty;
				break;
			case GameEvent.TEST_PAUSE:
				Time.timeScale = 0f;
				break;
			case GameEvent.TEST_RESUME:
				Time.timeScale = 1f;
				break;
			case GameEvent.TEST_SLOW:
				Time.timeScale = 0.1f;
				break;
			case GameEvent.TEST_GAME_OVER:
				m_UITextState.text = "GAME OVER";
				break;
			case GameEvent.TEST_WIN:
				m_UITextState.text = "GAME WIN";
				break;
			case GameEvent.SHOW_CONTINUE:
				m_UITextState.text = string.Empty;
				break;
			case GameEvent.CLICK_TAB_100_BALL:
				m_Level.gameObject.SetActive(value: false);
				m_Classic.gameObject.SetActive(value: false);
				m_OneHundredBall.gameObject.SetActive(value: true);
				m_BallController.SetModeData(m_Balls100ModeData.ballData, m_Balls100ModeData.ballLineData);
				m_BallLineController.SetModeData(m_Balls100ModeData.ballData, m_Balls100ModeData.ballLineData);
				m_SkillController.SetModeData(m_Balls100ModeData.ballData, m_Balls100ModeData.ballLineData);
				break;
			case GameEvent.CLICK_TAB_LEVEL:
				m_Level.gameObject.SetActive(value: true);
				m_Classic.gameObject.SetActive(value: false);
				m_OneHundredBall.gameObject.SetActive(value: false);
				m_BallController.SetModeData(m_LevelModeData.ballData, m_LevelModeData.ballLineData);
				m_BallLineController.SetModeData(m_LevelModeData.ballData, m_LevelModeData.ballLineData);
				m_SkillController.SetModeData(m_LevelModeData.ballData, m_LevelModeData.ballLineData);
				break;
			case GameEvent.CLICK_TAB_CLASSIC:
				m_Level.gameObject.SetActive(value: false);
				m_Classic.gameObject.SetActive(value: true);
				m_OneHundredBall.gameObject.SetActive(value: false);
				m_BallController.SetModeData(m_ClassicModeData.ballData, m_ClassicModeData.ballLineData);
				m_BallLineController.SetModeData(m_ClassicModeData.ballData, m_ClassicModeData.ballLineData);
				m_SkillController.SetModeData(m_ClassicModeData.ballData, m_ClassicModeData.ballLineData);
				break;
			case GameEvent.CLICK_PLAY_CLASSIC:
			case GameEvent.CLICK_PLAY_100:
			case GameEvent.CLICK_PLAY_LEVEL:
			// Retry, next level and first-time play all start a new game through the same
			// coroutine.
			case GameEvent.CLICK_RETRY:
			case GameEvent.CLICK_NEXT_LEVEL:
			case GameEvent.FIRST_TIME_PLAY:
				m_IsPlaying = true;
				StartCoroutine(IEStartNewGame());
				break;
			case GameEvent.CLICK_MENU:
				m_IsPlaying = false;
				// Hiding the walls undoes what IEStartNewGame enabled.
				m_Walls.SetActive(value: false);
				break;
			case GameEvent.CLICK_RETRY_GAME_OVER:
				break;
			// Re-raised as CLICK_RETRY so it comes back through this method and takes the same
			// new-game path.
			case GameEvent.CLICK_RETRY_PAUSE:
				m_Event.RaiseEvent(GameEvent.CLICK_RETRY, this);
				break;
			}
		}

		/// <summary>
		/// Leaves level mode active with the walls hidden until a game starts.
		/// </summary>
		public void BehaviourStart(EventController eventController)
		{
			m_UITextState.text = string.Empty;
			m_Level.gameObject.SetActive(value: false);
			m_Classic.gameObject.SetActive(value: false);
			m_OneHundredBall.gameObject.SetActive(value: false);
			m_Event = eventController;
			m_Level.gameObject.SetActive(value: true);
			m_Classic.gameObject.SetActive(value: false);
			m_OneHundredBall.gameObject.SetActive(value: false);
			m_Walls.SetActive(value: false);
		}

		public void BehaviourUpdate()
		{
		}

		public void BehaviourFixedUpdate(float deltaTime)
		{
		}

		[Button]
		public void TestPause()
		{
			Time.timeScale = 0f;
		}

		[Button]
		public void TestSlow1()
		{
			Time.timeScale = 0.1f;
		}

		[Button]
		public void TestSlow2()
		{
			Time.timeScale = 0.05f;
		}

		[Button]
		public void TestResume()
		{
			Time.timeScale = 1f;
		}

		/// <summary>
		/// The coroutine starts while the triggering event is being dispatched, so the three empty
		/// yields let other listeners finish with it first.
		/// </summary>
		private IEnumerator IEStartNewGame()
		{
			yield return null;
			yield return null;
			yield return null;
			m_Walls.SetActive(value: true);
			m_Event.RaiseEvent(GameEvent.TEST_START_NEW, this);
			// Handled by this class above, setting Time.timeScale back to 1.
			m_Event.RaiseEvent(GameEvent.TEST_RESUME, this, null);
		}

		/// <summary>
		/// Hit points and obstacles are hidden while the continue button shows, and shown again
		/// when it hides.
		/// </summary>
		private void ShowContinue(bool value)
		{
			m_ParentHitPoint.SetActive(!value);
			m_ParentObs.SetActive(!value);
			m_ContinueBtn.gameObject.SetActive(value);
		}
	}
}
