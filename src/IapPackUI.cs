using UnityEngine;
using UnityEngine.UI;

namespace DORLAVIA
{
    /// <summary>
    /// A pack in the shop (rubies and skills). A click raises IAP_PACK_CLICK with the IapItem as
    /// the sender, which InAppPurchaseController buys.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class IapPackUI : MonoBehaviour
    {
        [SerializeField] private IapItem m_Item;
        [SerializeField] private Text m_Name;
        [SerializeField] private Text m_Ruby;
        [SerializeField] private Text m_Lightning;
        [SerializeField] private Text m_AddBall;
        [SerializeField] private Text m_Undo;
        [SerializeField] private Text m_Price;

        private EventController m_EventController;

        private void Start()
        {
            m_EventController = FindObjectOfType<EventController>();
            GetComponent<Button>().onClick.AddListener(() =>
            {
                m_EventController.RaiseEvent(GameEvent.IAP_PACK_CLICK, m_Item);
            });
        }

        /// <summary>
        /// Shows the item with its own price until the store's localized price is known.
        /// </summary>
        public void SetData()
        {
            m_Name.text = m_Item.Name;
            m_Ruby.text = m_Item.Ruby.ToString();
            m_Lightning.text = m_Item.Lightning.ToString();
            m_AddBall.text = m_Item.AddBall.ToString();
            m_Undo.text = m_Item.Undo.ToString();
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
