// Stand-in for Unity's Touch: one finger on the screen, in screen pixels.
namespace UnityEngine
{
    public struct Touch
    {
        public Vector2 position { get; set; }
    }
}
