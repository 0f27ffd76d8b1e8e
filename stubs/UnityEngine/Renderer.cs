// Stand-in for Unity's Renderer: the base of the components that would draw; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
    }
}
