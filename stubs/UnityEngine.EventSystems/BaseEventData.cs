// Stand-in for Unity's AbstractEventData and BaseEventData: the data passed with a UI event.
namespace UnityEngine.EventSystems
{
    public abstract class AbstractEventData
    {
    }

    public class BaseEventData : AbstractEventData
    {
    }
}
