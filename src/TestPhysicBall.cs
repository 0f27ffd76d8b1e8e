/*
 * Each frame, casts a circle from this object's position in the direction running from directStart
 * to directEnd, then draws debug rays for the hits. The cast distance equals the distance between
 * the two marker transforms. Each hit normal is drawn in blue and the cast direction in green, so
 * the casts show in the Scene view.
 */
namespace DORLAVIA
{
    using UnityEngine;

    public class TestPhysicBall : MonoBehaviour
    {
        public LayerMask layerCast;
        public int hitNum;
        public float radius;
        public Transform directStart;
        public Transform directEnd;

        /// <summary>
        /// Reused buffer, so the cast does not allocate each frame. Only up to 16 hits can be
        /// reported.
        /// </summary>
        private RaycastHit2D[] m_Hits = new RaycastHit2D[16];

        void Start()
        {

        }

        void Update()
        {
            var pos = transform.position;

            var direct = directEnd.position - directStart.position;
            var length = direct.magnitude;

            // hitNum is a public field, so the hit count of the latest frame shows in the
            // Inspector.
            hitNum = Physics2D.CircleCastNonAlloc(pos, radius, direct, m_Hits, length, layerCast);

            for (int i = 0; i < hitNum; i++)
            {
                var hit = m_Hits[i];
                // Scaling by 1 + i makes each hit's normal ray longer than the one before, so rays
                // at nearby points stay apart.
                Debug.DrawRay(hit.point, hit.normal * (1 + i), Color.blue);
            }

            Debug.DrawRay(this.transform.position, direct.normalized, Color.green);
        }
    }
}
