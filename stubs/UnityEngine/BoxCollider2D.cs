// Stand-in for Unity's BoxCollider2D: a box of the given size around offset, placed by its object's position, lossy
// scale and Z rotation. Every box made is known to Physics2D, which skips destroyed and inactive ones.
using System.Collections.Generic;

namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        internal static readonly List<BoxCollider2D> s_All = new List<BoxCollider2D>();

        public Vector2 size { get; set; } = Vector2.one;

        public BoxCollider2D()
        {
            s_All.Add(this);
        }

        /// <summary>The box in world space: its center, half size and the Z rotation in radians.</summary>
        internal void GetWorldBox(out Vector2 center, out Vector2 halfSize, out float angle)
        {
            Transform t = transform;
            center = t.TransformPoint(offset);
            Vector3 scale = t.lossyScale;
            halfSize = new Vector2(Mathf.Abs(size.x * scale.x) * 0.5f, Mathf.Abs(size.y * scale.y) * 0.5f);
            angle = t.eulerAngles.z * Mathf.Deg2Rad;
        }

        public override Bounds bounds
        {
            get
            {
                GetWorldBox(out Vector2 center, out Vector2 half, out float angle);
                float cos = Mathf.Abs(Mathf.Cos(angle));
                float sin = Mathf.Abs(Mathf.Sin(angle));
                Vector3 extent = new Vector3(half.x * cos + half.y * sin, half.x * sin + half.y * cos, 0f);
                return new Bounds(new Vector3(center.x, center.y, transform.position.z), extent * 2f);
            }
        }
    }
}
