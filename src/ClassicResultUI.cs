using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace DORLAVIA
{
    /// <summary>
    /// Classic game-over panel (plain and ad variants). Init must run before Show, as children are
    /// found by fixed sibling index under the first child, as in OneHundredResultUI.
    /// </summary>
    public class ClassicResultUI : MonoBehaviour
    {
        private Text m_Ruby;
        private Text m_BestTurn;
        private Text m_LastTurn;
        private RectTransform m_RewardObj;
        private RectTransform m_RetryBtn;
        private GameObject m_RemoveAds;

        private Tween m_ButtonTween;
        private Tween m_RewardTween;
        private float m_RewardYPos;

        public void Init()
        {
            Transform parent = transform.GetChild(0);
            m_Ruby = parent.GetChild(1).GetChild(1).GetComponent<Text>();
            m_BestTurn = parent.GetChild(2).GetChild(1).GetComponent<Text>();
            m_LastTurn = parent.GetChild(3).GetChild(1).GetComponent<Text>();
            m_RewardObj = parent.GetChild(4).GetChild(1).GetComponent<RectTransform>();
            m_RetryBtn = parent.GetChild(6).GetComponent<RectTransform>();
            m_RemoveAds = parent.GetChild(8).gameObject;

            m_RemoveAds.GetComponent<IapNoAdsUI>().SetData();
            m_RewardYPos = m_RewardObj.anchoredPosition.y;
        }

        /// <summary>
        /// A first showing counts the last turn up from three quarters; a reshow writes it at once.
        /// </summary>
        public void Show(int bestTurn, int lastTurn, bool isReshow = false)
        {
            m_BestTurn.text = bestTurn.ToString();
            if (!isReshow) GeneralTween.StartTween(GeneralTween.TweenTextCountUp(m_LastTurn, lastTurn * 3 / 4, lastTurn, 0.5f, 30));
            else m_LastTurn.text = lastTurn.ToString();
            m_ButtonTween = GeneralTween.TweeningButton(m_RetryBtn, Vector3.one);
            m_RewardTween = GeneralTween.TweeningReward(m_RewardObj, m_RewardYPos);
        }

        /// <summary>
        /// Can run before Init, so the text is found by the same child path if not yet cached.
        /// </summary>
        public void UpdateRuby(int value)
        {
            if (m_Ruby == null)
            {
                m_Ruby = transform.GetChild(0).GetChild(1).GetChild(1).GetComponent<Text>();
            }
            m_Ruby.text = RubyFormat.GetRubyFormat(value);
        }

        public void StopAllTween()
        {
            if (m_RewardTween != null) m_RewardTween.Kill();
            if (m_ButtonTween != null) m_ButtonTween.Kill();
        }

        /// <summary>
        /// ClassicScreenController calls this on every UPDATE_RUBY, which may come before Init, so
        /// the button is found by the same child path if not yet cached.
        /// </summary>
        public void ShowRemoveAdsBtn(bool isShow)
        {
            if (m_RemoveAds == null)
            {
                m_RemoveAds = transform.GetChild(0).GetChild(8).gameObject;
            }
            m_RemoveAds.SetActive(isShow);
        }
    }
}
