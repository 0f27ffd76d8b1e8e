// Stand-in for Unity's CanvasScaler: holds how the canvas scale weighs screen width against height.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        public float matchWidthOrHeight { get; set; }
    }
}
