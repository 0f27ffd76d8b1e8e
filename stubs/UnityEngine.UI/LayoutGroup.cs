// Stand-in for Unity's LayoutGroup, HorizontalOrVerticalLayoutGroup and VerticalLayoutGroup: they hold the padding
// and spacing the game reads to size its lists; the children are not moved here.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
