/*
 * Forces a full garbage collection on screen and game transitions such as returning to menu,
 * closing popups, starting a new game or undoing a shot.
 */
using UnityEngine;

namespace DORLAVIA
{
	public class GarbageCollectionController : MonoBehaviour, IEventListener
	{
		public void OnEventRaise(GameEvent gameEvent, object sender, params object[] param)
		{
			switch (gameEvent)
			{
			case GameEvent.CLICK_MENU:
			case GameEvent.CLOSE_POPUP_SHOP:
			case GameEvent.CLICK_CLOSE_PAUSE:
			case GameEvent.CONTINUE_AFTER_LOSE:
			case GameEvent.TEST_NEXT_TURN:
			case GameEvent.TEST_START_NEW:
			case GameEvent.SKILL_UNDO_SHOT:
			case GameEvent.CLOSE_GDPR:
				System.GC.Collect();
				break;
			}
		}
	}
}
