// Stand-in for Unity's SpriteRenderer: holds its sprite, color, draw mode and size; nothing is drawn.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public SpriteDrawMode drawMode { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
    }
}
