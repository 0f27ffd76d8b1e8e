/*
 * Builds and lays out the shop screen. SetData must run first. It finds the packs and rubies
 * containers as the first two children of the shop layout, collects their items and light effects,
 * reads spacing, padding and heights, and initialises every item. Reload then reorders and resizes
 * both containers from the user's purchases. SetLocalizedPrice and ResizePriceFont act only once
 * the IAP service reports it is initialized, and they give all prices one shared font size.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DORLAVIA {
	public class ShopManager : MonoBehaviour {

		[SerializeField]
		private GameObject m_ShopLayout;
		private RectTransform m_PacksRT;
		private RectTransform m_RubysRT;

		private IapPackUI[] m_Packs;
		private IapRubyUI[] m_Rubys;
		private IapNoAdsUI  m_NoAds;
		private RewardRubyUI  m_Reward;
		private LightBtnEffect [] m_LightEffects;

		// layout config;
		private float m_ShopSpacing;
		private float m_ShopPaddingTop;

		private float m_PackHeight;
		private float m_PackSpacing;
		private float m_PackPaddingTop;

		private float m_RubyHeight;
		private float m_RubySpacing;
		private float m_RubyPaddingTop;

		private VerticalLayoutGroup m_ShopVertLayout;

		private bool m_IsResized;

		/// <summary>
		/// These values drive the manual height and position math in the resize methods. The shop
		/// layout and both containers must therefore carry these layout components.
		/// </summary>
		private void GetLayoutProperties () {
			VerticalLayoutGroup groupVLayout = m_ShopLayout.GetComponent<VerticalLayoutGroup> ();
			m_ShopSpacing = groupVLayout.spacing;
			m_ShopPaddingTop = groupVLayout.padding.top;

			VerticalLayoutGroup packVLayout = m_PacksRT.GetComponent<VerticalLayoutGroup> ();
			m_PackSpacing = packVLayout.spacing;
			m_PackPaddingTop = packVLayout.padding.top;
			m_PackHeight = m_PacksRT.GetComponent<LayoutElement> ().minHeight;


			VerticalLayoutGroup rubyVLayout = m_RubysRT.GetComponent<VerticalLayoutGroup> ();
			m_RubySpacing = rubyVLayout.spacing;
			m_RubyPaddingTop = rubyVLayout.padding.top;
			m_RubyHeight = m_RubysRT.GetComponent<LayoutElement> ().minHeight;
		}

		public void SetData() {
			GetElement();
			GetLayoutProperties ();
			for (int i = 0; i < m_Packs.Length; i++) {
				m_Packs[i].SetData ();
			}

			for (int i = 0; i < m_Rubys.Length; i++) {
				m_Rubys [i].SetData ();
			}

			m_NoAds.SetData ();
			m_Reward.SetData ();

			for (int i = 0; i < m_LightEffects.Length; i++) {
				m_LightEffects[i].Init ();
			}
		}

		public void SetStateReward(bool isLoaded) {
			m_Reward.SetStateReward (isLoaded);
		}

		/// <summary>
		/// Reload with the user's stats
		/// </summary>
		/// <param name="userData">current user data.</param>
		public void Reload(UserData userData) {
			if (userData.IsBoughtAnyIap) {
				SwapPosPack ();
			}

			// Packs are resized first, because ResizeRubysContent places the rubies under the
			// packs' current height.
			ResizePacksContent (userData.IsBoughtStarter);
			ResizeRubysContent (userData.IsNoAds, userData.RewardVideoCount);
		}

		/// <summary>
		/// Move purchased packs to bottom in packs content
		/// </summary>
		private void SwapPosPack(){
			// Suppose packs P0 to P3 sit in this sibling order. i=1 moves P1 to index 3, i=2 moves
			// P2 to 2, and i=3 moves P3 to 1, giving P0, P3, P2, P1. The first pack keeps its
			// place and the rest are reversed.
			int lastIndex = m_Packs.Length - 1;
			for (int i = 1; i < m_Packs.Length; i++) {
				m_Packs [i].transform.SetSiblingIndex (lastIndex - i + 1);
			}
		}


		/// <summary>
		/// Resize Packs content by IsBoughtStarter
		/// </summary>
		/// <param name="isBoughtStarter">Is bought starter pack.</param>
		private void ResizePacksContent(bool isBoughtStarter){
			if (isBoughtStarter) {
				// The first pack is hidden, and one child is taken off the count.
				m_Packs [0].gameObject.SetActive (false);
				int itemsCount = m_PacksRT.transform.childCount - 1;
				float posX = m_PacksRT.anchoredPosition.x;
				float width = m_PacksRT.rect.width;
				// For example, 3 visible items of height 200, spacing 20 and top padding 10 give
				// 600 + 40 + 10 = 650. The container is then centred at y = -325 minus the shop's
				// top padding.
				float newHeight = itemsCount * m_PackHeight + (itemsCount - 1) * m_PackSpacing + m_PackPaddingTop;
				float newPosY = -newHeight / 2 - m_ShopPaddingTop;
				m_PacksRT.anchoredPosition = new Vector2 (posX, newPosY);
				m_PacksRT.sizeDelta = new Vector2 (width, newHeight);
			}
		}

		/// <summary>
		/// Resizes the rubys content by IsNoAds.
		/// </summary>
		/// <param name="isBoughtNoAds">Is bought no ad.</param>
		private void ResizeRubysContent(bool isBoughtNoAds, int rewardCount){
			// Starts from all children and subtracts one per hidden entry: the no-ads item once
			// bought, and the reward item when no videos remain.
			int itemsCount = m_RubysRT.transform.childCount;
			float posX = m_RubysRT.anchoredPosition.x;
			float width = m_RubysRT.rect.width;

			if (isBoughtNoAds) {
				if (m_NoAds.gameObject.activeSelf) {
					m_NoAds.gameObject.SetActive (false);
				}
				itemsCount = itemsCount - 1;
			} 

			// A positive count shows the video entry again, so it returns if the count rises
			// between reloads.
			if (rewardCount <= 0) {

				if (m_Reward.gameObject.activeSelf) {
					m_Reward.gameObject.SetActive (false);
				}
				itemsCount = itemsCount - 1;
			} else {
				if (!m_Reward.gameObject.activeSelf) {
					m_Reward.gameObject.SetActive (true);
				}
			}

			float newHeight = itemsCount * m_RubyHeight + (itemsCount - 1) * m_RubySpacing + m_RubyPaddingTop;
			// Puts the rubies' centre below the packs: pack height, shop top padding and shop
			// spacing, then half of its own height.
			float newPosY = -m_PacksRT.rect.height - m_ShopPaddingTop - newHeight/2 - m_ShopSpacing;
			m_RubysRT.anchoredPosition = new Vector2 (posX, newPosY);
			m_RubysRT.sizeDelta = new Vector2 (width, newHeight);
		}

		public void SetRewardCount(int rewardCount) {
			m_Reward.SetRewardCount (rewardCount);
		}
		private void GetElement() {
			m_PacksRT = m_ShopLayout.transform.GetChild (0).GetComponent<RectTransform> ();
			m_RubysRT = m_ShopLayout.transform.GetChild (1).GetComponent<RectTransform> ();
			m_Packs = m_PacksRT.GetComponentsInChildren<IapPackUI> ();
			m_Rubys = m_RubysRT.GetComponentsInChildren<IapRubyUI> ();
			m_Reward = m_RubysRT.GetComponentInChildren<RewardRubyUI> ();
			m_NoAds = m_RubysRT.GetComponentInChildren<IapNoAdsUI> ();
			m_LightEffects = GetComponentsInChildren<LightBtnEffect> ();
		}

		public void SetLocalizedPrice () {
			if (ServicesManager.IAP().IsInitialized()) {
				for (int i = 0; i < m_Packs.Length; i++) {
					m_Packs[i].SetLocalizedPrice ();
				}

				for (int i = 0; i < m_Rubys.Length; i++) {
					m_Rubys [i].SetLocalizedPrice ();
				}
				m_NoAds.SetLocalizedPrice ();
				ResizePriceFont ();
			}
		}


		public void ResizePriceFont() {
			if (ServicesManager.IAP ().IsInitialized ()) {
				int minFontSize = 56;
				int minPriceLength = 1;

				int maxFontSize = 80;
				int maxPriceLength = 11;

				int fontSizeRange = maxFontSize - minFontSize;
				int lengthRange =  maxPriceLength - minPriceLength;

				// Finds the longest price string across packs, rubies and the no-ads item.
				int length = m_Packs [0].GetLengthPrice ();
				for (int i = 0; i < m_Packs.Length; i++) {
					length = Mathf.Max (length, m_Packs [i].GetLengthPrice ());
				}

				for (int i = 0; i < m_Rubys.Length; i++) {
					length = Mathf.Max (length, m_Rubys [i].GetLengthPrice ());
				}
				length = Mathf.Max (length, m_NoAds.GetLengthPrice ());
				int size = minFontSize;
				if (length >= maxPriceLength) {
					size = minFontSize;
				} else if (length <= minPriceLength) {
					size = maxFontSize;
				} else {
					// Maps lengths 1 to 11 linearly onto sizes 80 to 56, with integer division.
					// For example, length 6 gives (11-6)*24/10+56 = 68.
					size = (maxPriceLength - length) * fontSizeRange / lengthRange + minFontSize;
				}

				for (int i = 0; i < m_Packs.Length; i++) {
					m_Packs [i].SetFontSize (size);
				}

				for (int i = 0; i < m_Rubys.Length; i++) {
					m_Rubys [i].SetFontSize (size);
				}

				m_NoAds.SetFontSize (size);
			}
		}

		public void StartEffect() {
			for (int i = 0; i < m_LightEffects.Length; i++) {
				m_LightEffects [i].StartEffect ();
			}
		}

		public void StopEffect() {
			for (int i = 0; i < m_LightEffects.Length; i++) {
				m_LightEffects [i].StopEffect ();
			}
		}
	}
}
