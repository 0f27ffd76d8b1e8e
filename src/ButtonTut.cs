using DG.Tweening;
using UnityEngine;

namespace DORLAVIA
{
    /// <summary>
    /// A how-to-play page button; the click itself is an EventButton raising CLICK_NEXT_HTP or
    /// CLICK_BACK_HTP. Init starts its pulse once.
    /// </summary>
    public class ButtonTut : MonoBehaviour
    {
        private Tween m_Tween;

        public void Init()
        {
            if (m_Tween != null) return;
            m_Tween = GeneralTween.TweeningButton(GetComponent<RectTransform>(), Vector3.one);
        }
    }
}
