// Stand-in for Unity's Selectable: the base of the UI controls, with whether the user may use it.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }
}
