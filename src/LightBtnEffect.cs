/*
 * Sweeps a light image across a button from left to right in an endless loop. Init must run first
 * to measure the sizes and set the start and end X.
 */
using UnityEngine;
using DG.Tweening;

namespace DORLAVIA
{
    public class LightBtnEffect : MonoBehaviour
    {
        private RectTransform m_ParentRT;
        private RectTransform m_ChildRT;
        private float m_Time = 3;
        private Ease m_EaseType;
        private Tween m_Tween;
        private Vector3 m_StartPos;
        private float m_StartPosX;
        private float m_EndPosX;

        public void Init()
        {
            m_ParentRT = GetComponent<RectTransform>();
            m_ChildRT = transform.GetChild(0).GetComponent<RectTransform>();
            m_StartPos = m_ChildRT.anchoredPosition;
            float imgW = m_ChildRT.sizeDelta.x;
            float parentW = m_ParentRT.sizeDelta.x;
            // Start and end sit one image width beyond each half of the parent, so with a parent
            // of 200 and an image of 50 the sweep runs from -150 to 150.
            m_StartPosX = -parentW / 2 - imgW;
            m_EndPosX = parentW / 2 + imgW;
            m_StartPos.x = m_StartPosX;
        }

        public void StartEffect()
        {
            m_ChildRT.anchoredPosition = m_StartPos;
            // Each start snaps the light back to the left. SetUpdate(true) keeps the sweep running
            // while the time scale is zero, and -1 loops forever.
            m_Tween = m_ChildRT.DOAnchorPosX(m_EndPosX, m_Time).SetEase(m_EaseType).SetUpdate(true).SetLoops(-1);
        }

        public void StopEffect()
        {
            if(m_Tween != null)
            {
                m_Tween.Kill();
            }
        }
    }
}
