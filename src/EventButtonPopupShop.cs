/*
 * Raises the configured game event on each click of the required Button, with this object as
 * sender and the public ObjRaise as its parameter.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORLAVIA
{
    [RequireComponent(typeof(Button))]
    public class EventButtonPopupShop : MonoBehaviour
    {
        [SerializeField] private EventController m_EventControl;
        [SerializeField] private GameEvent m_EventUI;

        /// <summary>
        /// Read at click time, so a value set after Start still reaches the next click.
        /// </summary>
        public PopupShopObjRaise ObjRaise;

        private void Start()
        {
            var btn = GetComponent<Button>();
            if (btn != null)
            {
                btn.onClick.AddListener(() =>
                {
                    if (m_EventControl != null)
                    {
                        m_EventControl.RaiseEvent(m_EventUI, gameObject, ObjRaise);
                    }
                });
            }
        }
    }
}
