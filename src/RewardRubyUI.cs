/*
 * Controls the rewarded-video ruby entry. SetData caches the child widgets once and shows the
 * item's ruby amount. A click raises RUBY_REWARD_CLICK with that item on the scene's
 * EventController. SetStateReward switches between a clickable loaded state and a spinning loading
 * icon. SetData must come before SetStateReward or SetRewardCount, since only Init fills their
 * fields.
 */
using System.Collections;
using System.Collections.Generic;
using Archon.SwissArmyLib.Coroutines;
using Archon.SwissArmyLib.Events.Loops;
using Archon.SwissArmyLib.Utils;
using UnityEngine;
using UnityEngine.UI;


namespace DORLAVIA {
	public class RewardRubyUI : MonoBehaviour {
		[SerializeField]
		private IapItem m_Reward;

		private Text m_Ruby;
		private Button m_WatchVideo;
		private GameObject m_LoadedObj;
		private GameObject m_LoadingObj;
		private Text m_RewardCountTxt;

		private int  m_LoadingCorou;
		private bool m_IsLoading;
		private bool m_IsInit;
		private EventController m_EventController;

		private void Init() {
			// Repeated SetData calls reuse the cached references and add the click listener only
			// once.
			if (m_IsInit)
				return;

			m_IsInit = true;
			m_Ruby         = transform.GetChild (1).GetChild (0).GetComponent<Text> ();
			m_WatchVideo   = transform.GetChild (2).GetComponent<Button> ();
			m_EventController = GameObject.FindObjectOfType<EventController> ();
			m_WatchVideo.onClick.AddListener (OnClickWatchVideo);
			m_LoadedObj = m_WatchVideo.transform.GetChild (0).gameObject;
			m_LoadingObj = m_WatchVideo.transform.GetChild (1).gameObject;
			m_RewardCountTxt = m_WatchVideo.transform.GetChild (2).GetChild (0).GetComponent<Text> ();

		}

		public void SetData() {
			Init ();
			m_Ruby.text = m_Reward.Ruby.ToString ();
		}

		void OnClickWatchVideo () {
			m_EventController.RaiseEvent (GameEvent.RUBY_REWARD_CLICK, m_Reward);
		}

		public void SetStateReward(bool isLoaded) {
			m_LoadedObj.SetActive (isLoaded);
			m_LoadingObj.SetActive (!isLoaded);
			m_WatchVideo.interactable = isLoaded;
			if (isLoaded) {
				// m_IsLoading records whether the spinner coroutine runs. Repeating the same state
				// neither starts a second coroutine nor stops one that is not running.
				if (m_IsLoading) {
					m_IsLoading = false;
					BetterCoroutines.Stop (m_LoadingCorou);
				}
			} else {
				if (!m_IsLoading) {
					m_IsLoading = true;
					m_LoadingCorou = BetterCoroutines.Start (IE_Loading (), UpdateLoop.Update);
				}
			}
		}

		IEnumerator IE_Loading() {
			float time = 0.02f;
			while (true) {
				// Turns 0.02 × 200 = 4 degrees per step, about 200 degrees a second. The loop ends
				// only when SetStateReward stops it.
				m_LoadingObj.transform.Rotate (time * 200 * Vector3.forward);
				yield return BetterCoroutines.WaitForSeconds (time, true);
			}
		}


		public void SetRewardCount(int rewardCount) {
			m_RewardCountTxt.text = rewardCount.ToString ();
		}
	}
}
