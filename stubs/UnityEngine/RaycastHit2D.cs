// Stand-in for Unity's RaycastHit2D: one result of a 2D cast.
namespace UnityEngine
{
    public struct RaycastHit2D
    {
        internal Collider2D m_Collider;

        /// <summary>Where the cast shape's center was at the contact.</summary>
        public Vector2 centroid { get; set; }

        /// <summary>The contact point on the collider's surface.</summary>
        public Vector2 point { get; set; }

        /// <summary>The surface normal at the contact, pointing away from the collider.</summary>
        public Vector2 normal { get; set; }

        /// <summary>How far the shape travelled along the cast direction before the contact.</summary>
        public float distance { get; set; }

        public Collider2D collider => m_Collider;
        public Transform transform => m_Collider != null ? m_Collider.transform : null;
    }
}
