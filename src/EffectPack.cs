using UnityEngine;
using UnityEngine.UI;

namespace DORLAVIA
{
    /// <summary>
    /// Popup after a pack purchase showing what the pack gave. Its close button is an EventButton
    /// raising HIDE_EFFECT_PACK.
    /// </summary>
    public class EffectPack : MonoBehaviour
    {
        [SerializeField] private Text m_Ruby;
        [SerializeField] private Text m_Lightning;
        [SerializeField] private Text m_AddBall;
        [SerializeField] private Text m_Undo;

        public void Init()
        {
            gameObject.SetActive(false);
        }

        public void Show(IapItem item)
        {
            m_Ruby.text = "+" + item.Ruby;
            m_Lightning.text = "+" + item.Lightning;
            m_AddBall.text = "+" + item.AddBall;
            m_Undo.text = "+" + item.Undo;
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
