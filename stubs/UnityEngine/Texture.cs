// Stand-in for Unity's Texture: an image's pixel size; no pixels are kept and nothing is drawn.
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }
}
