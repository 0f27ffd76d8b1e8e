/*
 * Fills and opens a popup for a granted reward. Show writes the amount with a plus sign and picks
 * the icon by type before activating the object. Hide only deactivates it, so each Show overwrites
 * whatever the previous one set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORLAVIA
{
    /// <summary>
    /// Popup showing a reward just granted (ads, ruby purchase, full reward meter). Its close
    /// button is an EventButton raising HIDE_REWARD_EFFECT.
    /// </summary>
    public class EffectReward : MonoBehaviour
    {
        [SerializeField] private Image m_Icon;
        [SerializeField] private Text m_Amount;

        [SerializeField] private Sprite m_Ruby;
        [SerializeField] private Sprite m_Lightning;
        [SerializeField] private Sprite m_AddBall;
        [SerializeField] private Sprite m_Undo;

        public void Show(RewardType type, int amount)
        {
            // An amount of 25 reads +25, with no further formatting.
            m_Amount.text = "+" + amount;
            switch (type)
            {
                case RewardType.Lightning:
                    m_Icon.sprite = m_Lightning;
                    break;
                case RewardType.AddBall:
                    m_Icon.sprite = m_AddBall;
                    break;
                case RewardType.Undo:
                    m_Icon.sprite = m_Undo;
                    break;
                // Any type other than the three skills shows the ruby sprite; unlike the daily
                // calendar, there is no big-ruby variant here.
                default:
                    m_Icon.sprite = m_Ruby;
                    break;
            }
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
