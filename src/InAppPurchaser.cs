using System;
using System.Collections.Generic;
using UnityEngine;
using Billing;
using DorteRia.PopupSystem;

namespace DorteRia
{
	/// <summary>
	/// Jewel purchases through the app store. A paid purchase is only granted by the server
	/// (NetworkManager.ShopJewel); the server's answer calls ServerVerificationComplete, which
	/// finishes the store transaction and reports the purchase complete.
	/// </summary>
	public class InAppPurchaser : SingletonForGameObject<InAppPurchaser>
	{
		public static bool HAS_INITIALIZED = false;

		private Action<string> _onCompletePurchase;
		private Action<string> _onCompleteCurrent;

		protected override void DorteRiaAwake()
		{
			// A purchase waiting for the server must survive a scene change.
			DontDestroyOnLoad(gameObject);
		}

		/// <summary>
		/// Registers the shop's products (from the last shop info) with the store, under the
		/// PURCHASE_INITIALIZE cover that onInitialized hides. onCompletePurchase is used for
		/// purchases made without their own callback.
		/// </summary>
		public void Initialize(Action onInitialized, Action<string> onCompletePurchase)
		{
			_onCompletePurchase = onCompletePurchase;
			SingletonForGameObject<CoverManager>.Instance.ShowImmediately(CoverManager.E_Type.PURCHASE_INITIALIZE);

			JewelShopSpecData shopSpec = SingletonForGameObject<DataManager>.Instance.GetSpecData().jewelShopSpecData;
			List<string> productIDs = new List<string>();
			foreach (int id in shopSpec.productList)
			{
				productIDs.Add(shopSpec.GetProductSpecByID(id).product_id);
			}

			Store.Initialize(productIDs, delegate (bool success)
			{
				if (success)
				{
					if (onInitialized != null)
						onInitialized();
				}
				else
				{
					SingletonForGameObject<CoverManager>.Instance.Hide(CoverManager.E_Type.PURCHASE_INITIALIZE);
					ShowMessage(Table_stringtableRow.PURCHASE_NOT_INITIALIZE);
				}
			});
		}

		public void Purchase(string productId, Action<string> onCompletePurchase)
		{
			if (Store.IsInitialized == false)
			{
				ShowMessage(Table_stringtableRow.PURCHASE_NOT_INITIALIZE);
				return;
			}

			_onCompleteCurrent = onCompletePurchase;
			Store.Purchase(productId, OnPurchaseResult);
		}

		private void OnPurchaseResult(PurchaseResult result_)
		{
			switch (result_.status)
			{
				case PurchaseStatus.Paid:
					{
						int shopID = SingletonForGameObject<DataManager>.Instance.GetSpecData().jewelShopSpecData.GetIDByProductID(result_.productId);
						if (shopID == -1)
						{
							ShowMessage(Table_stringtableRow.PURCHASE_NO_PRODUCT);
							break;
						}

						// The server checks the receipt and grants the jewels; nothing is granted here.
						Singleton<NetworkManager>.Instance.ShopJewel(result_.productId, result_.signature, result_.receipt, shopID);
						break;
					}
				case PurchaseStatus.Cancelled:
					ShowMessage(Table_stringtableRow.PURCHASE_CANCEL);
					break;
				case PurchaseStatus.Unpaid:
					ShowMessage(Table_stringtableRow.PURCHASE_RETRY_AGAIN);
					break;
				default:
					ShowMessage(Table_stringtableRow.PURCHASE_EXCEPTION);
					break;
			}
		}

		/// <summary>
		/// Called by NetworkManager once the server has accepted the purchase and granted the jewels.
		/// </summary>
		public void ServerVerificationComplete(string productId)
		{
			Store.FinishTransaction(productId);

			Action<string> onComplete = _onCompleteCurrent != null ? _onCompleteCurrent : _onCompletePurchase;
			_onCompleteCurrent = null;
			if (onComplete != null)
				onComplete(productId);
		}

		private void ShowMessage(int stringID_)
		{
			string text = SingletonForGameObject<TableManager>.Instance.GetstringtableRow(stringID_).GetLocalString();
			PopupSingletonForGameObject<PopupManager, AbstractPopup>.Instance.Show<PopupCommon>(E_Resource.PopupCommon).SetType(text, null);
		}
	}
}
