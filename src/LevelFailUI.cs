/*
 * Drives the level-fail panel, using the same child layout as the clear panel for the stage
 * number, ruby, result image, score, reward block, retry and remove-ads buttons. Init must run
 * before Show. Show either animates the score and fail image or sets them directly on reshow, and
 * it always tweens the retry button and the reward block. StopAllTween kills the three tweens that
 * Show stores.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace DORLAVIA
{
    public class LevelFailUI : MonoBehaviour
    {
        #region Variables
        private Text m_StageIndex;
        private Text m_Score;
        private Text m_Ruby;

        private RectTransform m_RetryBtn;
        private RectTransform m_FailImg;
        private RectTransform m_RewardObjFail;

        private float m_RewardPosY;

        private Tween m_ButtonTween;
        private Tween m_RewardTween;
        private Tween m_FailTween;

        private GameObject m_RemoveAds;
        #endregion

        #region Methods
        public void Init()
        {
            Transform contentTf = this.transform.GetChild(0);

            m_StageIndex = contentTf.GetChild(2).GetComponent<Text>();

            m_Ruby = contentTf.GetChild(3).GetChild(1).GetComponent<Text>();

            m_FailImg = contentTf.GetChild(4).GetComponent<RectTransform>();

            m_Score = contentTf.GetChild(6).GetChild(1).GetComponent<Text>();

            Transform failUITf = contentTf.GetChild(7);
            m_RewardObjFail = failUITf.GetChild(1).GetComponent<RectTransform>();
            // Captured once, before any tween has moved the block, and passed to every
            // TweeningReward call.
            m_RewardPosY = m_RewardObjFail.anchoredPosition.y;

            m_RemoveAds = contentTf.GetChild(11).gameObject;
            m_RemoveAds.GetComponent<IapNoAdsUI>().SetData();
            m_RetryBtn = contentTf.GetChild(9).GetComponent<RectTransform>();
        }

        public void Show(int level, int score, bool isReshow = false)
        {
            m_StageIndex.text = level.ToString();

            if (!isReshow)
            {
                // The score counts up from three quarters of its value by integer division, so 40
                // starts at 30.
                GeneralTween.StartTween(GeneralTween.TweenTextCountUp(m_Score, score * 3 / 4, score, .5f, 30));
                m_FailTween = GeneralTween.TweeningFail(m_FailImg);
            }
            else
            {
                // Reshow skips the entrance animation and puts the fail image at full scale at
                // once.
                m_FailImg.transform.localScale = Vector3.one;
                m_Score.text = score.ToString();
            }

            //start btn
            m_ButtonTween = GeneralTween.TweeningButton(m_RetryBtn, Vector3.one);

            //tween for menu UI
            m_RewardTween = GeneralTween.TweeningReward(m_RewardObjFail, m_RewardPosY);
        }

        public void StopAllTween()
        {
            if (m_ButtonTween != null)
            {
                m_ButtonTween.Kill();
            }
            if (m_RewardTween != null)
            {
                m_RewardTween.Kill();
            }
            if (m_FailTween != null)
            {
                m_FailTween.Kill();
            }
        }

        public void UpdateRuby(int value)
        {
            if (m_Ruby == null)
            {
                // Same path as Init, so this works even if Init has not run.
                m_Ruby = this.transform.GetChild(0).GetChild(3).GetChild(1).GetComponent<Text>();
            }
            m_Ruby.text = RubyFormat.GetRubyFormat(value);
        }

        public void ShowRemoveAdsBtn(bool isShow)
        {
            m_RemoveAds.SetActive(isShow);
        }
        #endregion
    }
}
