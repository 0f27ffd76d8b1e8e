using UnityEngine;

namespace DORLAVIA
{
    /// <summary>
    /// On/off look of a sound toggle; the click itself is an EventButton raising CLICK_SOUND.
    /// </summary>
    public class ButtonSound : MonoBehaviour
    {
        [SerializeField] private GameObject m_On;
        [SerializeField] private GameObject m_Off;

        public void SetState(bool isSoundOn)
        {
            m_On.SetActive(isSoundOn);
            m_Off.SetActive(!isSoundOn);
        }
    }
}
