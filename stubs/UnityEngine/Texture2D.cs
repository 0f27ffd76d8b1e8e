// Stand-in for Unity's Texture2D: a 2D image, holding no pixels (its size is not kept).
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
        }
    }
}
