// Stand-in for Unity's UI Image: holds its sprite, color and fill amount; nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        private float m_FillAmount = 1f;

        public Sprite sprite { get; set; }

        /// <summary>How much of a filled image shows, 0..1.</summary>
        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = Mathf.Clamp01(value);
        }

        /// <summary>The rect takes the sprite's size in pixels.</summary>
        public override void SetNativeSize()
        {
            if (sprite != null)
            {
                rectTransform.sizeDelta = sprite.rect.size;
            }
        }
    }
}
