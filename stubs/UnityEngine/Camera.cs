// Stand-in for Unity's Camera: an orthographic 2D camera mapping screen pixels to world units; Camera.main is the
// enabled camera of an active object tagged "MainCamera".
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private float m_Aspect = -1f;

        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; } = true;

        public float aspect
        {
            get => m_Aspect > 0f ? m_Aspect : (float)Screen.width / Screen.height;
            set => m_Aspect = value;
        }

        public static Camera main
        {
            get
            {
                foreach (Camera cam in FindObjectsOfType<Camera>())
                {
                    if (cam.enabled && cam.tag == "MainCamera")
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 center = transform.position;
            float halfHeight = orthographicSize;
            float halfWidth = orthographicSize * aspect;
            return new Vector3(
                center.x + (position.x / Screen.width - 0.5f) * 2f * halfWidth,
                center.y + (position.y / Screen.height - 0.5f) * 2f * halfHeight,
                center.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 center = transform.position;
            float halfHeight = orthographicSize;
            float halfWidth = orthographicSize * aspect;
            return new Vector3(
                ((position.x - center.x) / (2f * halfWidth) + 0.5f) * Screen.width,
                ((position.y - center.y) / (2f * halfHeight) + 0.5f) * Screen.height,
                position.z - center.z);
        }
    }
}
