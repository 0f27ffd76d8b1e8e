/*
 * On each click of the required Button, raises the configured game event with this object as
 * sender and a list of four fixed values built in Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DORLAVIA
{
    [RequireComponent(typeof(Button))]
    public class EventButtonMultiParam : MonoBehaviour
    {
        [SerializeField] private EventController m_EventControl;
        [SerializeField] private GameEvent m_EventUI;

        private List<object> m_Params;

        private void Start()
        {
            // Built once, and the same list instance goes out on every click, so a listener that
            // changes it changes what later clicks send.
            m_Params = new List<object>();
            m_Params.Add("test param 1");
            m_Params.Add("test param 2");
            m_Params.Add(3);
            m_Params.Add(4);
            var btn = GetComponent<Button>();
            if (btn != null)
            {
                btn.onClick.AddListener(() =>
                {
                    if (m_EventControl != null)
                    {
                        m_EventControl.RaiseEvent(m_EventUI, gameObject, m_Params);
                    }
                });
            }
        }
    }
}
