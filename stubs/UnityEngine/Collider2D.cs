// Stand-in for Unity's Collider2D: the base of the 2D colliders, with the local offset of the shape.
namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }

        /// <summary>The world-space box around the collider's shape.</summary>
        public abstract Bounds bounds { get; }
    }
}
