using UnityEngine;
using UnityEngine.UI;

namespace DORLAVIA
{
    /// <summary>
    /// The remove-ads item, in the shop and on the result and pause panels. A click raises
    /// IAP_NOADS_CLICK with the IapItem as the sender, which InAppPurchaseController buys.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class IapNoAdsUI : MonoBehaviour
    {
        [SerializeField] private IapItem m_Item;
        [SerializeField] private Text m_Price;

        private EventController m_EventController;

        private void Start()
        {
            m_EventController = FindObjectOfType<EventController>();
            GetComponent<Button>().onClick.AddListener(() =>
            {
                m_EventController.RaiseEvent(GameEvent.IAP_NOADS_CLICK, m_Item);
            });
        }

        /// <summary>
        /// Shows the item's own price until the store's localized price is known.
        /// </summary>
        public void SetData()
        {
            m_Price.text = "$" + m_Item.Price;
        }

        public void SetLocalizedPrice()
        {
            m_Price.text = ServicesManager.IAP().GetLocalizePrice(m_Item.Id, true);
        }

        public int GetLengthPrice()
        {
            return m_Price.text.Length;
        }

        public void SetFontSize(int size)
        {
            m_Price.fontSize = size;
        }
    }
}
