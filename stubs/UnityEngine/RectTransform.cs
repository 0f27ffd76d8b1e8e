// Stand-in for Unity's RectTransform: a UI transform. The anchored position is the local x/y (anchors and pivot at the
// parent's centre), and the size is sizeDelta; the offsets are the corners around it.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// anchorMin and anchorMax are only stored: anchoredPosition, rect and the offsets always
        /// treat the anchors as one point at the parent's centre, unlike Unity, where split anchors
        /// stretch the rectangle with the parent.
        /// </summary>
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

        public Vector2 offsetMin
        {
            get => anchoredPosition - new Vector2(sizeDelta.x * pivot.x, sizeDelta.y * pivot.y);
            set
            {
                Vector2 max = offsetMax;
                SetCorners(value, max);
            }
        }

        public Vector2 offsetMax
        {
            get => anchoredPosition + new Vector2(sizeDelta.x * (1f - pivot.x), sizeDelta.y * (1f - pivot.y));
            set
            {
                Vector2 min = offsetMin;
                SetCorners(min, value);
            }
        }

        private void SetCorners(Vector2 min, Vector2 max)
        {
            sizeDelta = max - min;
            anchoredPosition = min + new Vector2(sizeDelta.x * pivot.x, sizeDelta.y * pivot.y);
        }

        internal override void CopyLocalFrom(Transform other)
        {
            base.CopyLocalFrom(other);
            if (other is RectTransform rt)
            {
                sizeDelta = rt.sizeDelta;
                pivot = rt.pivot;
                anchorMin = rt.anchorMin;
                anchorMax = rt.anchorMax;
            }
        }
    }
}
