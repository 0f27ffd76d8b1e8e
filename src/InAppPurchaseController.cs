/*
 * Buys and restores in-app products and credits them to the user's data. A click event records its
 * kind in m_IapEvent and calls BuyProduct, which in the editor grants the item at once and on a
 * device goes through the IAP service and grants it in the success callback. ActiveProduct credits
 * the item, raises UPDATE_RUBY, and shows the pack effect or a ruby reward effect depending on
 * m_IapEvent. BehaviourStart must run before any purchase or restore, since it stores the event
 * controller and builds the per-product restore callbacks.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DORLAVIA
{
	public class InAppPurchaseController : MonoBehaviour, IEventListener, IEventBehaviour
	{
		[SerializeField]
		private UserData m_UserData;

		[Header("Iap can be restore")]
		[SerializeField]
		private IapItem[] m_IapItems;

		[SerializeField]
		private EffectPack m_EffectPack;

		private Dictionary<string, System.Action<bool>> restoreCallback;

		private System.Action<bool> restoreDoneCallback;

		private EventController m_EventController;

		/// <summary>
		/// The kind of the last click; restored items also go through ActiveProduct and see
		/// whatever value it holds then.
		/// </summary>
		private GameEvent m_IapEvent;

		public void OnEventRaise(GameEvent gameEvent, object sender, params object[] param)
		{
			switch (gameEvent)
			{
			case GameEvent.IAP_NOADS_CLICK:
			case GameEvent.IAP_PACK_CLICK:
			case GameEvent.IAP_RUBY_CLICK:
				m_IapEvent = gameEvent;
				// The sender must be the IapItem itself, otherwise the cast throws.
				BuyProduct((IapItem)sender);
				break;
			case GameEvent.RESTORE_PURCHASE:
				RestorePurchase();
				break;
			case GameEvent.HIDE_EFFECT_PACK:
				m_EffectPack.Hide();
				break;
			}
		}

		public void BuyProduct(IapItem iapItem)
		{
			string productID = iapItem.Id;
			if (Application.isEditor)
			{
				ActiveProduct(iapItem);
				return;
			}
			ServicesManager.IAP().PurchaseProduct(productID, delegate(bool value)
			{
				if (value)
				{
					Debug.Log("Buy product success");
					ActiveProduct(iapItem);
					NativeToolkit.ShowAlert("Thank you!", "Product " + productID + " purchase Success", null, "Ok");
					m_EventController.RaiseEvent(GameEvent.LOG_BUY_IAP, iapItem);
				}
				else
				{
					Debug.Log("Buy product fail");
					NativeToolkit.ShowAlert("Fail!", "Product " + productID + " purchase Failed", null, "Ok");
				}
			});
		}

		public void ActiveProduct(IapItem iapItem)
		{
			UpdateUserData(iapItem);
			m_EventController.RaiseEvent(GameEvent.UPDATE_RUBY, this, m_UserData.Ruby);
			if (m_IapEvent == GameEvent.IAP_PACK_CLICK)
			{
				Debug.Log("Show effect pack");
				m_EffectPack.Show(iapItem);
			}
			else if (m_IapEvent == GameEvent.IAP_RUBY_CLICK)
			{
				Debug.Log("Show effect ruby");
				m_EventController.RaiseEvent(GameEvent.SHOW_REWARD_EFFECT, this, RewardType.Ruby, iapItem.Ruby);
			}
		}

		private void UpdateUserData(IapItem itemBought)
		{
			m_UserData.IsBoughtAnyIap = true;
			// Flags are ORed so they never go back to false; counts are added, e.g. 100 ruby plus
			// an item's 50 gives 150.
			m_UserData.IsBoughtStarter = m_UserData.IsBoughtStarter || itemBought.IsStarterPack;
			m_UserData.Ruby += itemBought.Ruby;
			m_UserData.LightningSkillCount += itemBought.Lightning;
			m_UserData.AddBallSkillCount += itemBought.AddBall;
			m_UserData.UndoSkillCount += itemBought.Undo;
			m_UserData.IsNoAds = itemBought.RemoveAds || m_UserData.IsNoAds;
			// Raised on every grant once the user is ad-free, not only when this item removed ads.
			if (m_UserData.IsNoAds)
			{
				m_EventController.RaiseEvent(GameEvent.ACTIVE_NO_ADS, this);
			}
			m_EventController.RaiseEvent(GameEvent.RELOAD_SHOP_UI, this);
		}

		public void BehaviourStart(EventController eventController)
		{
			m_EventController = eventController;
			m_EffectPack.Init();
			SetupRestoreCallback();
		}

		public void RestorePurchase()
		{
			ServicesManager.IAP().RestorePurchase(restoreCallback, restoreDoneCallback);
		}

		public void BehaviourUpdate()
		{
		}

		public void BehaviourFixedUpdate(float deltaTime)
		{
		}

		private void SetupRestoreCallback()
		{
			// Keyed by product ID; a duplicate ID replaces the earlier entry.
			restoreCallback = new Dictionary<string, System.Action<bool>>();
			for (int i = 0; i < m_IapItems.Length; i++)
			{
				// A fresh local per iteration, so each closure captures its own item.
				IapItem iap = m_IapItems[i];
				restoreCallback[iap.Id] = delegate(bool result)
				{
					if (result)
					{
						ActiveProduct(iap);
					}
				};
			}
			// Called once with the overall restore result to show the matching alert.
			restoreDoneCallback = delegate(bool result)
			{
				if (result)
				{
					NativeToolkit.ShowAlert("Purchases Restored", "Your previously purchased products have been restored.", null, "Ok");
				}
				else
				{
					NativeToolkit.ShowAlert("Failed", "There are no items available to restore at this time or no internet connection.", null, "Ok");
				}
			};
		}
	}
}
