// Stand-in for Unity's PointerEventData: a pointer (touch or mouse) event with its screen position in pixels.
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
    }
}
