// Stand-in for Unity's Physics2D: a circle cast against every active BoxCollider2D on a layer in the mask. A cast that
// starts overlapping a box reports it at distance 0 (Unity's default queriesStartInColliders); hits come sorted by
// distance and only as many as the buffer holds are written.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        public static int CircleCastNonAlloc(Vector2 origin, float radius, Vector2 direction, RaycastHit2D[] results, float distance, int layerMask)
        {
            Vector2 dir = direction.normalized;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            BoxCollider2D.s_All.RemoveAll(c => c.m_Destroyed);
            foreach (BoxCollider2D box in BoxCollider2D.s_All)
            {
                if (box.gameObject == null || !box.isActiveAndEnabled || (layerMask & (1 << box.gameObject.layer)) == 0)
                {
                    continue;
                }
                if (CastBox(box, origin, radius, dir, distance, out RaycastHit2D hit))
                {
                    hits.Add(hit);
                }
            }
            // A stable sort keeps equal distances in collider order.
            RaycastHit2D[] sorted = hits.ToArray();
            float[] keys = hits.ConvertAll(h => h.distance).ToArray();
            int[] order = new int[sorted.Length];
            for (int i = 0; i < order.Length; i++)
            {
                order[i] = i;
            }
            Array.Sort(order, (a, b) => keys[a] != keys[b] ? keys[a].CompareTo(keys[b]) : a.CompareTo(b));
            int count = Math.Min(order.Length, results.Length);
            for (int i = 0; i < count; i++)
            {
                results[i] = sorted[order[i]];
            }
            return count;
        }

        /// <summary>
        /// Works in the box's own frame (center at 0, unrotated), where the circle's path meets the box grown by the
        /// radius: the two slabs grown along one axis each, and the circles around the four corners.
        /// </summary>
        private static bool CastBox(BoxCollider2D box, Vector2 origin, float radius, Vector2 dir, float distance, out RaycastHit2D hit)
        {
            hit = default;
            box.GetWorldBox(out Vector2 center, out Vector2 h, out float angle);
            Vector2 o = Rotate(origin - center, -angle);
            Vector2 d = Rotate(dir, -angle);

            Vector2 closest = Clamp(o, h);
            Vector2 away = o - closest;
            float t;
            Vector2 normal;
            if (away.sqrMagnitude <= radius * radius)
            {
                t = 0f;
                if (away.sqrMagnitude > 0f)
                {
                    normal = away.normalized;
                }
                else
                {
                    // The center is inside the box: the nearest face's normal.
                    normal = h.x - Mathf.Abs(o.x) < h.y - Mathf.Abs(o.y) ? new Vector2(Mathf.Sign(o.x), 0f) : new Vector2(0f, Mathf.Sign(o.y));
                }
            }
            else
            {
                t = float.PositiveInfinity;
                t = Math.Min(t, SlabEntry(o, d, new Vector2(h.x + radius, h.y)));
                t = Math.Min(t, SlabEntry(o, d, new Vector2(h.x, h.y + radius)));
                for (int sx = -1; sx <= 1; sx += 2)
                {
                    for (int sy = -1; sy <= 1; sy += 2)
                    {
                        t = Math.Min(t, CircleEntry(o - new Vector2(sx * h.x, sy * h.y), d, radius));
                    }
                }
                if (float.IsInfinity(t) || t > distance)
                {
                    return false;
                }
                Vector2 at = o + d * t;
                closest = Clamp(at, h);
                normal = (at - closest).normalized;
            }

            hit.m_Collider = box;
            hit.distance = t;
            hit.centroid = origin + dir * t;
            hit.point = center + Rotate(closest, angle);
            hit.normal = Rotate(normal, angle);
            return true;
        }

        private static Vector2 Clamp(Vector2 p, Vector2 h) => new Vector2(Mathf.Clamp(p.x, -h.x, h.x), Mathf.Clamp(p.y, -h.y, h.y));

        private static Vector2 Rotate(Vector2 v, float angle)
        {
            float cos = Mathf.Cos(angle);
            float sin = Mathf.Sin(angle);
            return new Vector2(v.x * cos - v.y * sin, v.x * sin + v.y * cos);
        }

        /// <summary>When a ray from o (outside) along d enters the box [-h, h]; infinity if never.</summary>
        private static float SlabEntry(Vector2 o, Vector2 d, Vector2 h)
        {
            float enter = 0f;
            float exit = float.PositiveInfinity;
            if (!Slab(o.x, d.x, h.x, ref enter, ref exit) || !Slab(o.y, d.y, h.y, ref enter, ref exit))
            {
                return float.PositiveInfinity;
            }
            return enter;
        }

        private static bool Slab(float o, float d, float h, ref float enter, ref float exit)
        {
            if (d == 0f)
            {
                return o >= -h && o <= h;
            }
            float t1 = (-h - o) / d;
            float t2 = (h - o) / d;
            enter = Math.Max(enter, Math.Min(t1, t2));
            exit = Math.Min(exit, Math.Max(t1, t2));
            return enter <= exit;
        }

        /// <summary>When a ray from o along the unit d first comes within r of the origin; infinity if never.</summary>
        private static float CircleEntry(Vector2 o, Vector2 d, float r)
        {
            float b = Vector2.Dot(o, d);
            float c = o.sqrMagnitude - r * r;
            float disc = b * b - c;
            if (disc < 0f)
            {
                return float.PositiveInfinity;
            }
            float t = -b - (float)Math.Sqrt(disc);
            return t >= 0f ? t : float.PositiveInfinity;
        }
    }
}
