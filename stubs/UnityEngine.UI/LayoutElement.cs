// Stand-in for Unity's LayoutElement: holds the minimum height a layout group gives the element (-1 = unset).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
        public float minHeight { get; set; } = -1f;
    }
}
