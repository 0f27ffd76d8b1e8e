using UnityEngine;

namespace DORLAVIA
{
    /// <summary>
    /// Keeps an object (wall, bottom line) on an edge of the play-area collider. m_Anchor is a
    /// fraction of the collider size from its centre, e.g. (-0.5, 0) for the left edge or
    /// (0, -0.5) for the bottom; m_Offset is added in world units.
    /// </summary>
    public class AnchorByPlayArea : MonoBehaviour
    {
        [SerializeField] private BoxCollider2D m_PlayArea;
        [SerializeField] private Vector2 m_Anchor;
        [SerializeField] private Vector2 m_Offset;

        public void UpdatePlayArea()
        {
            Vector3 center = m_PlayArea.transform.position + (Vector3)m_PlayArea.offset;
            Vector3 pos = transform.position;
            pos.x = center.x + m_PlayArea.size.x * m_Anchor.x + m_Offset.x;
            pos.y = center.y + m_PlayArea.size.y * m_Anchor.y + m_Offset.y;
            transform.position = pos;
        }
    }
}
