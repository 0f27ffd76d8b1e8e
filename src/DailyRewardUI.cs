using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace DORLAVIA
{
    /// <summary>
    /// One day of the daily reward calendar: the reward's icon and amount, and a tick once claimed.
    /// </summary>
    public class DailyRewardUI : MonoBehaviour
    {
        [SerializeField] private Image m_Icon;
        [SerializeField] private Text m_Amount;
        [SerializeField] private GameObject m_Claimed;

        [SerializeField] private Sprite m_Ruby;
        [SerializeField] private Sprite m_BigRuby;
        [SerializeField] private Sprite m_Lightning;
        [SerializeField] private Sprite m_AddBall;
        [SerializeField] private Sprite m_Undo;

        public void SetData(Reward reward, bool isClaimed, bool isBig)
        {
            m_Amount.text = reward.Amount.ToString();
            m_Claimed.SetActive(isClaimed);
            // Resets the scale because PlayClaimEffect starts the tick at zero, so a reused cell
            // that is already claimed shows a full-size tick.
            m_Claimed.transform.localScale = Vector3.one;
            switch (reward.type)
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
                // Every type other than the three skills gets a ruby sprite, and isBig matters
                // only here, where it picks the big ruby.
                default:
                    m_Icon.sprite = isBig ? m_BigRuby : m_Ruby;
                    break;
            }
        }

        /// <summary>
        /// The tick pops in, then onComplete runs (the caller hides the panel there).
        /// </summary>
        public void PlayClaimEffect(Action onComplete = null)
        {
            m_Claimed.SetActive(true);
            m_Claimed.transform.localScale = Vector3.zero;
            // The pop lasts 0.3 seconds; onComplete may be null, and then the tick just stays
            // shown.
            m_Claimed.transform.DOScale(Vector3.one, 0.3f).OnComplete(() =>
            {
                if (onComplete != null) onComplete();
            });
        }
    }
}
