// Stand-in for Unity's RectTransformUtility: maps a screen point to a point in a RectTransform's plane. With a camera
// the point is cast from the camera's plane along its view; without one (an overlay canvas) screen pixels are world
// units.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 origin = cam != null ? cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f)) : (Vector3)screenPoint;
            Vector3 dir = cam != null ? cam.transform.rotation * Vector3.forward : Vector3.forward;
            Vector3 normal = rect.rotation * Vector3.forward;
            float denom = Vector3.Dot(dir, normal);
            if (Mathf.Abs(denom) < 1E-06f)
            {
                return false;
            }
            float t = Vector3.Dot(rect.position - origin, normal) / denom;
            localPoint = rect.InverseTransformPoint(origin + dir * t);
            return true;
        }
    }
}
