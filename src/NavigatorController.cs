/*
 * Connects a UI slider to the ball-line preview. Init routes the attached EventTrigger's
 * pointer-down and pointer-up events to the preview's drag flag, and forwards each slider value
 * change to the preview. Until Init runs, no input reaches the preview and ResetValue does
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace DORLAVIA {
	public class NavigatorController : MonoBehaviour {
		private Slider m_Slider;
		private EventTrigger m_Event;

		private BallLinePreviewController m_BallPreview;
		/// <summary>
		/// Needs a Slider and an EventTrigger on the same object. Each call adds another pair of
		/// trigger entries and another value listener.
		/// </summary>
		public void Init (BallLinePreviewController ballPreview) {
			m_BallPreview = ballPreview;

			m_Slider = GetComponent<Slider> ();
			m_Event  = GetComponent<EventTrigger> ();

			EventTrigger.Entry entryDown = new EventTrigger.Entry ();
			entryDown.eventID = EventTriggerType.PointerDown;
			entryDown.callback.AddListener ((eventData) => { OnPointerDown (); });
			m_Event.triggers.Add (entryDown);

			EventTrigger.Entry entryUp = new EventTrigger.Entry ();
			entryUp.eventID = EventTriggerType.PointerUp;
			entryUp.callback.AddListener ((eventData) => { OnPointerUp (); });
			m_Event.triggers.Add (entryUp);

			m_Slider.onValueChanged.AddListener ((value) => { OnValueChangeSlider (value); });
		}

		public void OnPointerDown() {
			m_BallPreview.SetDragNavBar (true);
		}
		public void OnPointerUp() {
			m_BallPreview.SetDragNavBar (false);
		}

		public void OnValueChangeSlider(float value) {
			m_BallPreview.SetNavBarValue (value);
		}

		public void ResetValue() {
			// Setting the value to 0 raises onValueChanged, so SetNavBarValue also moves the
			// preview to 0.
			if (m_Slider != null && m_Slider.value != 0f) {
				m_Slider.value = 0f;
			}
		}
	}
}
