/*
 * Extends a rect's top or bottom edge to the canvas edge, comparing its parent's anchored position
 * and size with the canvas height. This runs on enable, on request through SetStretch, and every
 * frame inside the editor.
 */
using DG.Tweening;
using UnityEngine;

namespace DORLAVIA {
	[ExecuteInEditMode]
	public class StretchSizeFitScreen : MonoBehaviour {
		public bool isFitTop;
		public bool isFitBot;
		private RectTransform m_RectT;
		public RectTransform canvasT;

		void Start () {
		}

		public void SetStretch () {
			m_RectT = GetComponent<RectTransform> ();
			StretchSize ();
		}

		void OnEnable () {
			SetStretch ();
			
		}

		void Update () {
			if (Application.isEditor) {
				StretchSize ();
			}
		}

		void StretchSize() {
			RectTransform parent = m_RectT.transform.parent.gameObject.GetComponent<RectTransform> ();
			if (isFitTop) {
				// For example, a canvas of height 1920 and a parent at y 800 with height 200 give
				// 960 - 800 - 100 = 60 of extra height above the top.
				float posY = canvasT.sizeDelta.y * 0.5f - parent.anchoredPosition.y - parent.sizeDelta.y * 0.5f;
				m_RectT.offsetMax = new Vector2 (m_RectT.offsetMax.x, posY);
			} else if (isFitBot) {
				float posY = parent.sizeDelta.y * 0.5f - canvasT.sizeDelta.y * 0.5f - parent.anchoredPosition.y;
				m_RectT.offsetMin = new Vector2 (m_RectT.offsetMin.x, posY);
			}
		}
	}
}
