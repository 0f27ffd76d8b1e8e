using UnityEngine;

namespace DORLAVIA
{
    /// <summary>
    /// Sizes its rect to the largest m_AspectRatio (width / height) that fits in its parent. It
    /// sets sizeDelta, so the rect's anchors must be a single point.
    /// </summary>
    public class AspectRatioScaler : MonoBehaviour
    {
        [SerializeField] private float m_AspectRatio = 1f;

        public void UpdateRect()
        {
            RectTransform rect = GetComponent<RectTransform>();
            Vector2 size = rect.parent.GetComponent<RectTransform>().rect.size;
            if (size.x / size.y > m_AspectRatio)
            {
                size.x = size.y * m_AspectRatio;
            }
            else
            {
                size.y = size.x / m_AspectRatio;
            }
            rect.sizeDelta = size;
        }
    }
}
