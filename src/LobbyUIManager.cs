using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using DorteRia.PlayOn.RunAway.Ingame;

namespace DorteRia
{
	/// <summary>
	/// The lobby's UI: the top bars (hearts, coins, jewels, settings), the play button, the trailer
	/// progress, and the select and dialogue boards, which slide in and out through
	/// SetTweenVisible.
	/// </summary>
	public class LobbyUIManager : SingletonForGameObject<LobbyUIManager>
	{
		public UIBottomPlayBtn uiBottomPlayBtn;
		public UIBottomTrailerProgress uiBottomTrailerProgress;
		public UITopCoinBar uiTopCoinBar;
		public UITopJewelBar uiTopJewelBar;
		public UIBoardSelect uiBoardSelect;
		public UIBoardScript uiBoardScript;
		public Button btnHeart;
		public Button btnJewel;
		public Button btnSetting;

		private bool _hasInit = false;

		protected override void DorteRiaAwake()
		{
			base.DorteRiaAwake();
			btnHeart.onClick.AddListener(OnBtnHeart);
			btnJewel.onClick.AddListener(OnBtnJewel);
			btnSetting.onClick.AddListener(OnBtnSetting);
		}

		public void StartScene()
		{
			// The boards add their listeners on every StartScene, so they are started once.
			if (_hasInit == false)
			{
				_hasInit = true;
				uiBoardSelect.StartScene(false);
				uiBoardScript.StartScene(false);
				uiBottomTrailerProgress.SliderAwake();
				uiBottomTrailerProgress.homePosition = uiBottomTrailerProgress.panel.transform.localPosition;
			}
			OnGameClear();
			SetTweenVisible(true, uiBottomTrailerProgress, 0f, 0.3f);
		}

		/// <summary>
		/// Refreshes every value the lobby shows from the profile.
		/// </summary>
		public void OnGameClear()
		{
			BasicUserData user = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData;
			uiTopCoinBar.SetValue(user.coin, false);
			uiTopJewelBar.SetValue(user.credit);
			uiBottomPlayBtn.SetValue(user.gid);
			uiBottomTrailerProgress.Refresh();
		}

		public void OnConsumeJewel()
		{
			uiTopJewelBar.SetValue(SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.credit, true);
		}

		/// <summary>
		/// Slides the bottom trailer progress away while a shop covers the lobby, and back after.
		/// </summary>
		public void ShowSlideShow(bool isShow_, float delay_)
		{
			if (uiBottomTrailerProgress.isVisible != isShow_)
				SetTweenVisible(isShow_, uiBottomTrailerProgress, delay_, 0.3f);
		}

		/// <summary>
		/// Slides target_'s panel between its home and home + gap vector after delay_, calling its
		/// OnSlideStart at once and OnSlideComplete at the end; isVisible is the new state from the
		/// start.
		/// </summary>
		public void SetTweenVisible(bool isShow_, SlidableUIBase target_, float delay_, float duration_)
		{
			target_.isVisible = isShow_;
			target_.isMoving = true;
			target_.OnSlideStart();

			Transform trans = target_.targetTransform;
			Vector3 hidePos = target_.homePosition + target_.gapVector;
			Vector3 endPos = isShow_ ? target_.homePosition : hidePos;
			if (isShow_)
				trans.localPosition = hidePos;
			Ease ease = isShow_ ? target_.easingOutType : target_.easingInType;
			trans.DOLocalMoveY(endPos.y, duration_).SetDelay(delay_).SetEase(ease);
			trans.DOLocalMoveX(endPos.x, duration_).SetDelay(delay_).SetEase(ease).OnComplete(target_.OnSlideComplete);
		}

		private void OnBtnHeart()
		{
			SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_button_tap);
			PopupSingletonForGameObject<PopupManager, AbstractPopup>.Instance.Show<PopupLifeShop>(E_Resource.PopupLifeShop).Set(null);
		}

		/// <summary>
		/// The jewel shop needs the server's products: without a verified connection the
		/// disconnect popup shows instead, and out-of-date products are fetched first.
		/// </summary>
		private void OnBtnJewel()
		{
			SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_button_tap);
			if (SingletonForGameObject<IRVManager>.Instance.currentNetStatus != InternetReachabilityVerifier.Status.NetVerified)
			{
				PopupSingletonForGameObject<PopupManager, AbstractPopup>.Instance.Show<PopupNetworkDisconnected>(E_Resource.PopupNetworkDisconnected);
				return;
			}

			if (SingletonForGameObject<DataManager>.Instance.GetUserData().specVersionUserData.CheckShopInfoNeedUpdate())
			{
				SingletonForGameObject<CoverManager>.Instance.ShowImmediately(CoverManager.E_Type.PURCHASE_INITIALIZE, true);
				Singleton<NetworkManager>.Instance.ShopInfo(OpenJewelShop, OnShopInfoFail);
			}
			else
			{
				OpenJewelShop();
			}
		}

		private void OpenJewelShop()
		{
			SingletonForGameObject<CoverManager>.Instance.Hide(CoverManager.E_Type.PURCHASE_INITIALIZE);
			PopupSingletonForGameObject<PopupManager, AbstractPopup>.Instance.Show<PopupJewelShop>(E_Resource.PopupJewelShop).Set(E_JEWEL_FOR_WHAT.NONE, OnConsumeJewel);
		}

		private void OnShopInfoFail()
		{
			SingletonForGameObject<CoverManager>.Instance.Hide(CoverManager.E_Type.PURCHASE_INITIALIZE);
		}

		private void OnBtnSetting()
		{
			SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_button_tap);
			PopupSingletonForGameObject<PopupManager, AbstractPopup>.Instance.Show<PopupSetting>(E_Resource.PopupSetting);
		}
	}
}
