// Stand-in for Unity's SpriteDrawMode: how a SpriteRenderer fills its size.
namespace UnityEngine
{
    public enum SpriteDrawMode
    {
        Simple = 0
    }
}
