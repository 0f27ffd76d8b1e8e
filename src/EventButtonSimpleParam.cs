/*
 * Raises the configured game event on each click of the required Button, with this object as
 * sender and a fixed string set in Start as its parameter.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORLAVIA
{
    [RequireComponent(typeof(Button))]
    public class EventButtonSimpleParam : MonoBehaviour
    {
        [SerializeField] private EventController m_EventControl;
        [SerializeField] private GameEvent m_EventUI;

        private object m_Param;

        private void Start()
        {
            m_Param = "test simple param";
            var btn = GetComponent<Button>();
            if (btn != null)
            {
                btn.onClick.AddListener(() =>
                {
                    // A missing controller makes the click do nothing.
                    if (m_EventControl != null)
                    {
                        m_EventControl.RaiseEvent(m_EventUI, gameObject, m_Param);
                    }
                });
            }
        }
    }
}
