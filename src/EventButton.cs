/*
 * Turns a click on the required Button into a raise of the configured game event, sent with this
 * object as sender and a null parameter.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORLAVIA
{
    [RequireComponent(typeof(Button))]
    public class EventButton : MonoBehaviour
    {
        [SerializeField] private EventController m_EventControl;
        [SerializeField] private GameEvent m_EventUI;

        private void Start()
        {
            var btn = GetComponent<Button>();
            if (btn != null)
            {
                btn.onClick.AddListener(() =>
                {
                    // Checked on each click, so an unassigned controller makes the click do
                    // nothing.
                    if (m_EventControl != null)
                    {
                        m_EventControl.RaiseEvent(m_EventUI, gameObject, null);
                    }
                });
            }
        }
    }
}
