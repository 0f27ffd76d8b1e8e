/*
 * Ignores events; at startup it raises FIRST_TIME_PLAY when the tutorial is running or its hand
 * step isn't done, and GameController handles that like a play click.
 */
using UnityEngine;

namespace DORLAVIA
{
	public class FirstTimePlayController : MonoBehaviour, IEventListener, IEventBehaviour
	{
		private const string FIRST_TIME_PLAY = "FirstTimePlay";

		[SerializeField]
		private ListLevelsData m_ListLevels;

		public void OnEventRaise(GameEvent gameEvent, object sender, params object[] param)
		{
		}

		public void BehaviourStart(EventController eventController)
		{
			if (Systems.Tutorial.IsRunTutorial() || !Systems.Tutorial.IsDoneTutorialHand())
			{
				eventController.RaiseEvent(GameEvent.FIRST_TIME_PLAY, this);
			}
		}

		public void BehaviourUpdate()
		{
		}

		public void BehaviourFixedUpdate(float deltaTime)
		{
		}
	}
}
