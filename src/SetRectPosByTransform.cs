/*
 * Places and sizes a UI rect from three world transforms, converted into the parent's local space
 * through the main camera. The target sets the rect's anchored position, and the gap between the
 * top and bottom targets sets its height. This runs on enable, also in edit mode, and then
 * stretches both panels. Inside the editor it repeats every frame.
 */
using UnityEngine;

namespace DORLAVIA {
	[ExecuteInEditMode]
	public class SetRectPosByTransform : MonoBehaviour {
		public Transform target;
		public Transform topTarget;
		public Transform botTarget;
		public StretchSizeFitScreen topPanel;
		public StretchSizeFitScreen botPanel;
		private RectTransform rectT;
		private Camera m_Camera;

		void Start () {
		}
		
		void OnEnable () {
			rectT = GetComponent<RectTransform>();
			m_Camera = Camera.main;
			SetRectTransformPosition ();
			topPanel.SetStretch ();
			botPanel.SetStretch ();
		}
		
		void Update () {
			if (Application.isEditor) {
				SetRectTransformPosition ();
			}
		}

		private void SetRectTransformPosition(){
			if (target == null || topTarget == null || botTarget == null)
				return;
			Camera cam = m_Camera;
			Vector2 targetScreenPos, topTargetScreenPos, botTargetScreenPos;
			targetScreenPos = cam.WorldToScreenPoint (target.position);
			RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)rectT.parent,targetScreenPos, cam, out targetScreenPos);

			topTargetScreenPos = cam.WorldToScreenPoint (topTarget.position);
			RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)rectT.parent,topTargetScreenPos, cam, out topTargetScreenPos);

			botTargetScreenPos = cam.WorldToScreenPoint (botTarget.position);
			RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)rectT.parent,botTargetScreenPos, cam, out botTargetScreenPos);

			// Screens at or below this height-to-width ratio raise the rect by 2.5 local units.
			if ((float)Screen.height/Screen.width <= 1.7888889f) {
				targetScreenPos.y += 2.5f;
			}
			rectT.anchoredPosition = targetScreenPos; 
			rectT.localScale = new Vector3(1, 1, 1); 
			Vector2 newSize = rectT.sizeDelta;
			// For example, top at 300 and bottom at -200 give a height of 496.
			newSize.y = topTargetScreenPos.y - botTargetScreenPos.y - 4;
			rectT.sizeDelta = newSize;
		}
	}
}
