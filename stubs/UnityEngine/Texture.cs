// Stand-in for Unity's Texture: an image; no pixels are kept and nothing is drawn.
namespace UnityEngine
{
    public class Texture : Object
    {
    }
}
