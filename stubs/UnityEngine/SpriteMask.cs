// Stand-in for Unity's SpriteMask: holds the sprite that shapes the mask; nothing is drawn.
namespace UnityEngine
{
    public class SpriteMask : Renderer
    {
        public Sprite sprite { get; set; }
    }
}
