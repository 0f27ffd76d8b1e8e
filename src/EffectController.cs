/*
 * Turns game events into visual effects placed relative to the play area, the bottom wall and the
 * ball controller's next start position. BehaviourStart has to run before any event arrives. It
 * prepares the config's prefabs through PrefabHelper and hands the same EffectConfig to the
 * explosion group, the normal obstacle group, the hit point and disable systems and GeneralTween.
 * Speed-up and line-down effects are cloned fresh for each event and started through
 * ParticleAutoDestroy. Skill and start effects are cloned on first use, cached in fields and
 * replayed on later events, while the warning alert lives as one instance until a hiding event
 * destroys it.
 */
using UnityEngine;

namespace DORLAVIA
{
	public class EffectController : MonoBehaviour, IEventListener, IEventBehaviour
	{
		[SerializeField]
		private EffectConfig m_EffectConfig;

		[SerializeField]
		private GameObject m_ScoreFxParent;

		[SerializeField]
		private Transform m_BottomWall;

		[SerializeField]
		private Transform m_PlayArea;

		/// <summary>
		/// Non-null only while an alert is on screen; ShowWarning uses it to avoid a second alert
		/// and HideWarning resets it.
		/// </summary>
		private AlarmEffect m_Warning;

		/// <summary>
		/// Cached effect instances created lazily; Unity's == null also reports a destroyed object,
		/// so a destroyed instance gets re-cloned on the next use.
		/// </summary>
		private ParticleSystem m_AddBall;

		private ParticleSystem m_Lighting;

		private ParticleSystem m_Undo;

		private ParticleSystem m_Start;

		public void OnEventRaise(GameEvent gameEvent, object sender, params object[] param)
		{
			switch (gameEvent)
			{
			case GameEvent.SPEED_UP:
				ShowSpeedUp();
				break;
			case GameEvent.SHOW_WARNING:
				ShowWarning();
				break;
			case GameEvent.MULTI_LINE_DOWN:
				ShowLineDown();
				break;
			// Shooting, opening the menu or reaching the continue screen all dismiss a pending
			// warning.
			case GameEvent.TEST_SHOT_BALL:
			case GameEvent.CLICK_MENU:
			case GameEvent.SHOW_CONTINUE:
				HideWarning();
				break;
			case GameEvent.SKILL_ADD_BALLS:
				ShowAddBall();
				break;
			case GameEvent.SKILL_LIGHTNING:
				ShowLighting();
				break;
			case GameEvent.SKILL_UNDO_SHOT:
				ShowUndo();
				break;
			// A new game clears the warning too, but the start effect plays only after the
			// tutorial is done.
			case GameEvent.TEST_START_NEW:
				HideWarning();
				if (Systems.Tutorial.IsDoneTutorial())
				{
					ShowStartFx();
				}
				break;
			}
		}

		public void BehaviourStart(EventController eventController)
		{
			// Everything here reads m_EffectConfig, so it must be assigned in the inspector before
			// this runs.
			PrefabHelper.SetUpPrefab(m_EffectConfig.ExploseA, 1);
			PrefabHelper.SetUpPrefab(m_EffectConfig.ExploseH, 1);
			PrefabHelper.SetUpPrefab(m_EffectConfig.ExploseV, 1);
			PrefabHelper.SetUpPrefab(m_EffectConfig.ExploseHV, 1);
			PrefabHelper.SetUpPrefab(m_EffectConfig.CDBreak, 1);
			PrefabHelper.SetUpPrefab(m_EffectConfig.LaserBreak, 1);
			PrefabHelper.SetUpPrefab(m_EffectConfig.ExploseIdleA, 1);
			PrefabHelper.SetUpPrefab(m_EffectConfig.ExploseIdleH, 1);
			PrefabHelper.SetUpPrefab(m_EffectConfig.ExploseIdleV, 1);
			PrefabHelper.SetUpPrefab(m_EffectConfig.ExploseIdleHV, 1);
			PrefabHelper.SetUpPrefab(m_EffectConfig.ScoreFxPrefab, 1);
			// The cast throws InvalidCastException if Groups.ExploseEffect is not an
			// ExploseEffectGroup; the obstacle cast below works the same way.
			ExploseEffectGroup exploseEffect = (ExploseEffectGroup)Groups.ExploseEffect;
			exploseEffect.SetEffectConfig(m_EffectConfig);
			PrefabHelper.SetUpPrefab(m_EffectConfig.BrickBreak, 10);
			ObsGroupNormal group = (ObsGroupNormal)Groups.ObstacleNormal;
			group.SetEffectConfig(m_EffectConfig);
			Systems.HitPoint.SetEffectConfig(m_EffectConfig);
			Systems.Disable.SetEffectConfig(m_EffectConfig);
			PrefabHelper.SetUpPrefab(m_EffectConfig.SpeedUp);
			PrefabHelper.SetUpPrefab(m_EffectConfig.WarningAlert);
			PrefabHelper.SetUpPrefab(m_EffectConfig.LineDown);
			PrefabHelper.SetUpPrefab(m_EffectConfig.SkillAddBall);
			PrefabHelper.SetUpPrefab(m_EffectConfig.BlackHole);
			PrefabHelper.SetUpPrefab(m_EffectConfig.WhiteHole);
			PrefabHelper.SetUpPrefab(m_EffectConfig.BonusExploseFx);
			// The scene's score parent is written into the config at runtime, so code reading
			// ScoreFxParent from the config only sees it after this line.
			m_EffectConfig.ScoreFxParent = m_ScoreFxParent;
			GeneralTween.SetConfig(m_EffectConfig);
		}

		public void BehaviourUpdate()
		{
		}

		public void BehaviourFixedUpdate(float deltaTime)
		{
		}

		/// <summary>
		/// Looks up the BallController in the scene on every call; returns 0 when there is none or
		/// it has no pending start position, e.g. NextStartPos (3.2, -4) gives 3.2.
		/// </summary>
		private float GetStartPosX()
		{
			BallController ballController = Object.FindObjectOfType<BallController>();
			if (ballController == null)
			{
				return 0f;
			}
			if (ballController.NextStartPos.HasValue)
			{
				return ballController.NextStartPos.Value.x;
			}
			return 0f;
		}

		private void ShowSpeedUp()
		{
			GameObject effectObj = PrefabHelper.CloneTransform(m_EffectConfig.SpeedUp);
			TransformHelper.SetY(effectObj.transform, m_PlayArea.position.y);
			effectObj.GetComponent<ParticleAutoDestroy>().StartRunning();
		}

		private void ShowLineDown()
		{
			GameObject effectObj = PrefabHelper.CloneTransform(m_EffectConfig.LineDown);
			TransformHelper.SetX(effectObj.transform, GetStartPosX());
			// The line-down effect sits 2.6 units above the bottom wall, under the ball's next
			// start X.
			TransformHelper.SetY(effectObj.transform, m_BottomWall.transform.position.y + 2.6f);
			effectObj.GetComponent<ParticleAutoDestroy>().StartRunning();
		}

		private void ShowWarning()
		{
			// Repeated SHOW_WARNING events while an alert exists do nothing.
			if (!(m_Warning != null))
			{
				GameObject effectObj = PrefabHelper.CloneTransform(m_EffectConfig.WarningAlert);
				TransformHelper.SetY(effectObj.transform, m_PlayArea.position.y);
				m_Warning = effectObj.GetComponent<AlarmEffect>();
				m_Warning.Play();
			}
		}

		private void HideWarning()
		{
			// Does nothing when no alert exists, so the several hiding events can fire in any
			// state.
			if (!(m_Warning == null))
			{
				m_Warning.Stop();
				PrefabHelper.Destroy(m_Warning.gameObject);
				m_Warning = null;
			}
		}

		private void ShowAddBall()
		{
			if (m_AddBall == null)
			{
				GameObject effectObj = PrefabHelper.CloneTransform(m_EffectConfig.SkillAddBall);
				m_AddBall = effectObj.GetComponent<ParticleSystem>();
			}
			// Unlike lighting and undo, whose Y is set once at creation, the add-ball effect is
			// repositioned on every play to follow the ball's start X.
			TransformHelper.SetX(m_AddBall.gameObject.transform, GetStartPosX());
			TransformHelper.SetY(m_AddBall.gameObject.transform, m_BottomWall.transform.position.y + 0.1f);
			// Stop, Clear, then Play restarts the effect from scratch, dropping particles left
			// from the previous trigger.
			m_AddBall.Stop();
			m_AddBall.Clear();
			m_AddBall.Play();
		}

		private void ShowLighting()
		{
			if (m_Lighting == null)
			{
				GameObject effectObj = PrefabHelper.CloneTransform(m_EffectConfig.SkillLighting);
				TransformHelper.SetY(effectObj.transform, m_PlayArea.position.y);
				m_Lighting = effectObj.GetComponent<ParticleSystem>();
			}
			m_Lighting.Stop();
			m_Lighting.Clear();
			m_Lighting.Play();
		}

		private void ShowUndo()
		{
			if (m_Undo == null)
			{
				GameObject effectObj = PrefabHelper.CloneTransform(m_EffectConfig.SkillUndoShot);
				TransformHelper.SetY(effectObj.transform, m_PlayArea.position.y);
				m_Undo = effectObj.GetComponent<ParticleSystem>();
			}
			m_Undo.Stop();
			m_Undo.Clear();
			m_Undo.Play();
		}

		private void ShowStartFx()
		{
			if (m_Start == null)
			{
				GameObject effectObj = PrefabHelper.CloneTransform(m_EffectConfig.StartFx);
				TransformHelper.SetY(effectObj.transform, m_PlayArea.position.y);
				m_Start = effectObj.GetComponent<ParticleSystem>();
			}
			m_Start.Stop();
			m_Start.Clear();
			m_Start.Play();
		}
	}
}
