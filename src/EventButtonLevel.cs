/*
 * Raises the configured game event on each click of the required Button, with this object as
 * sender and the Inspector-set level index as its parameter.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORLAVIA
{
    [RequireComponent(typeof(Button))]
    public class EventButtonLevel : MonoBehaviour
    {
        [SerializeField] private EventController m_EventControl;
        [SerializeField] private GameEvent m_EventUI;
        /// <summary>
        /// Read when the button is clicked, so a change made after Start affects the next click.
        /// </summary>
        [SerializeField] private int levelIndex;

        private void Start()
        {
            var btn = GetComponent<Button>();
            if (btn != null)
            {
                btn.onClick.AddListener(() =>
                {
                    if (m_EventControl != null)
                    {
                        m_EventControl.RaiseEvent(m_EventUI, gameObject, levelIndex);
                    }
                });
            }
        }
    }
}
