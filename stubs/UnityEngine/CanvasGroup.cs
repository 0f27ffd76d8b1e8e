// Stand-in for Unity's CanvasGroup: holds the alpha applied to a UI subtree; nothing is drawn.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }
}
