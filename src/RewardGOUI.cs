/*
 * Shows one reward entry. Init caches the amount text, the icon image and the light effect from
 * children 1 to 3. SetReward writes "+amount" and picks the serialized sprite for the type. The
 * start and stop calls pass straight to the light effect.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace DORLAVIA {
	public class RewardGOUI : MonoBehaviour {
		[SerializeField]
		private Sprite m_Ruby;
		[SerializeField]
		private Sprite m_Lightning;
		[SerializeField]
		private Sprite m_AddBall;
		[SerializeField]
		private Sprite m_Undo;

		private Text  m_Amount;
		private Image m_Type;

		private LightBtnEffect m_LightEffect;

		public void Init () {
			m_Amount = transform.GetChild (1).GetComponent<Text> ();
			m_Type   = transform.GetChild (2).GetComponent <Image> ();

			m_LightEffect = transform.GetChild (3).GetComponent <LightBtnEffect> ();
			m_LightEffect.Init ();
		}

		public void SetReward(RewardType type, int amount){
			m_Amount.text = "+" + amount;
			m_Type.sprite = GetRewardIcByType (type);
			// The lightning icon is drawn 1.2 times larger. Other types reset to unit scale, so a
			// reused entry does not keep the larger size.
			if (type == RewardType.Lightning) {
				m_Type.transform.localScale = Vector3.one * 1.2f;
			} else {
				m_Type.transform.localScale = Vector3.one;
			}
		}

		private Sprite GetRewardIcByType(RewardType type) {
			switch (type) {
			case RewardType.Ruby:
				return m_Ruby;
			case RewardType.Lightning:
				return m_Lightning;
			case RewardType.AddBall:
				return m_AddBall;
			case RewardType.Undo:
				return m_Undo;
			}
			// Any type not handled by the switch falls back to the ruby sprite.
			return m_Ruby;
		}

		public void StartLightEffect(){
			m_LightEffect.StartEffect ();
		}

		public void StopLightEffect () {
			m_LightEffect.StopEffect ();
		}
	}
}
