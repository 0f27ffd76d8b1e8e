/*
 * Runs the result panel. Init caches the ruby, score, reward, retry and remove-ads widgets by
 * fixed child indices under the first child. Show then counts up the score and starts tweens on
 * the retry button and the reward; StopAllTween kills them. Show relies on Init for the cached
 * widgets and the reward's starting y.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace DORLAVIA {
	public class OneHundredResultUI : MonoBehaviour {
		private Text    m_Score;
		private RectTransform m_RetryBtn;
		private Text    m_Ruby;
		private RectTransform m_RewardObj;

		private Tween   m_ButtonTween;
		private Tween   m_RewardTween;
		private float   m_RewardYPos;

		private GameObject m_RemoveAds;
		public void Init () {
			Transform parent = transform.GetChild (0);
			m_Ruby   = parent.GetChild (1).GetChild(1).GetComponent<Text> ();
			m_Score  = parent.GetChild (3).GetChild(1).GetComponent<Text> ();
			m_RewardObj = parent.GetChild (4).GetChild(1).GetComponent<RectTransform> ();
			m_RetryBtn = parent.GetChild (6).GetComponent<RectTransform> ();
			m_RemoveAds = parent.GetChild (8).gameObject;

			m_RemoveAds.GetComponent<IapNoAdsUI> ().SetData ();
			m_RewardYPos = m_RewardObj.anchoredPosition.y;
		}

		public void Show (int score, bool isReshow = false) {
			// The count-up starts at three quarters of the score, using integer math. For example,
			// 100 counts from 75 to 100 over 0.5 s. A reshow writes the text at once.
			if (!isReshow) GeneralTween.StartTween (GeneralTween.TweenTextCountUp (m_Score, score*3/4, score, 0.5f, 30));
			else           m_Score.text = score.ToString ();
			m_ButtonTween = GeneralTween.TweeningButton (m_RetryBtn, Vector3.one);
			m_RewardTween = GeneralTween.TweeningReward (m_RewardObj, m_RewardYPos);
		}

		public void UpdateRuby(int value) {
			// Lets UpdateRuby run before Init by resolving the same child path on demand.
			if (m_Ruby == null) {
				m_Ruby   = transform.GetChild (0).GetChild (1).GetChild(1).GetComponent<Text> ();
			}
			m_Ruby.text = RubyFormat.GetRubyFormat(value);
		}

		public void StopAllTween() {
			if (m_RewardTween != null) m_RewardTween.Kill ();
			if (m_ButtonTween != null) m_ButtonTween.Kill ();
		}

		public void ShowRemoveAdsBtn(bool isShow) {
			m_RemoveAds.SetActive (isShow);
		}
	} 
}
