/*
 * Life shop popup: Start wires the buttons, takes child 0 and child 1 of btnLife as the buy and OK
 * visuals, slides the panel in from the right, and reads the life count and the full-lives price.
 * SetDisplay picks one of three layouts (full, waiting, buy), and Update polls LifeManager every
 * frame to refresh the timer and switch layouts when lives go up. Tapping the main button either
 * spends jewels on lives or opens the game-play popup. A failed purchase shakes the button and
 * then, through OpenJewelShop, may fetch shop info before opening the jewel shop and hiding this
 * panel.
 */
using System;
using DorteRia.PlayOn.RunAway.UI;
using DG.Tweening;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DorteRia.PlayOn.RunAway.Ingame
{
	public class PopupLifeShop : AbstractPopup
	{
		public Button btnLife;

		public Button btnClose;

		public GameObject panel;

		public Text tfTitle;

		public Text tfTopDesc;

		public Text tfBottomDesc;

		public Text tfTimer;

		public Text tfPrice;

		public Text tfCount;

		public Text tfFull;

		public GameObject timerIcon;

		private Action _onClose;

		/// <summary>
		/// Life count seen on the last Update; a rise compared with it triggers a layout switch.
		/// </summary>
		private int _lifeCount;

		/// <summary>
		/// Set by the three layout methods; it decides which branch OnBtnLife takes.
		/// </summary>
		private bool _isBuyType;

		private Vector3 _shakePos = 30f * Utils.v3Left;

		/// <summary>
		/// Default only; Start replaces it with the spec's full-lives price.
		/// </summary>
		private int _nPrice = 1000;

		private GameObject buyTypeButton;

		private GameObject okTypeButton;

		public void Start()
		{
			btnLife.onClick.AddListener(OnBtnLife);
			btnClose.onClick.AddListener(OnBtnClose);
			// Depends on child order: index 0 holds the buy visual, index 1 the OK visual.
			buyTypeButton = btnLife.gameObject.transform.GetChild(0).gameObject;
			okTypeButton = btnLife.gameObject.transform.GetChild(1).gameObject;
			// Starts one screen width to the right; the OutBack ease overshoots slightly before
			// settling at x 0.
			panel.gameObject.transform.localPosition = new Vector3(Screen.width, panel.gameObject.transform.localPosition.y, 0f);
			panel.gameObject.transform.DOLocalMoveX(0f, 0.6f).SetEase(Ease.OutBack);
			_lifeCount = SingletonForGameObject<LifeManager>.Instance.currentLife;
			_nPrice = SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.price_full_lives;
			SetDisplay();
		}

		private void Update()
		{
			// Nothing is refreshed until LifeManager reports ready.
			if (!SingletonForGameObject<LifeManager>.Instance.isReady)
			{
				return;
			}
			// At max, the full layout is shown only when lives went up since the last frame.
			// Otherwise any rise (e.g. 0 to 1 in the buy layout) switches to the waiting layout,
			// and the timer text updates every frame. A drop in lives leaves the layout unchanged.
			if (SingletonForGameObject<LifeManager>.Instance.IsFreeChargeMax())
			{
				if (_lifeCount < SingletonForGameObject<LifeManager>.Instance.currentLife)
				{
					SetMaxDisplay();
				}
			}
			else
			{
				if (_lifeCount < SingletonForGameObject<LifeManager>.Instance.currentLife)
				{
					SetWaitDisplay();
				}
				tfTimer.text = Utils.parseMinSec((int)SingletonForGameObject<LifeManager>.Instance.GetNextChargeSeconds(), true);
			}
			// Stored after the comparisons so the next frame compares against this frame's count.
			_lifeCount = SingletonForGameObject<LifeManager>.Instance.currentLife;
		}

		private void SetDisplay()
		{
			if (!SingletonForGameObject<LifeManager>.Instance.isReady)
			{
				return;
			}
			// Priority: full first, then zero lives means buy, and anything else waits; e.g. 3
			// lives below max shows the waiting layout.
			if (SingletonForGameObject<LifeManager>.Instance.IsFreeChargeMax())
			{
				SetMaxDisplay();
			}
			else if (SingletonForGameObject<LifeManager>.Instance.currentLife == 0)
			{
				SetBuyDisplay();
			}
			else
			{
				SetWaitDisplay();
			}
		}

		private void SetMaxDisplay()
		{
			tfCount.gameObject.SetActive(false);
			tfFull.gameObject.SetActive(true);
			tfTitle.text = "Full lives!";
			tfPrice.text = "OK!";
			tfTopDesc.text = "You have a full set of lives.";
			tfBottomDesc.text = "It's time to play!";
			timerIcon.SetActive(false);
			tfBottomDesc.gameObject.SetActive(true);
			buyTypeButton.SetActive(false);
			okTypeButton.SetActive(true);
			_isBuyType = false;
		}

		private void SetWaitDisplay()
		{
			tfCount.gameObject.SetActive(true);
			tfFull.gameObject.SetActive(false);
			tfTitle.text = "Let's play levels!";
			tfCount.text = SingletonForGameObject<LifeManager>.Instance.currentLife.ToString();
			tfPrice.text = "OK";
			tfTopDesc.text = "A life will be restored in";
			tfTimer.text = Utils.parseMinSec((int)SingletonForGameObject<LifeManager>.Instance.GetNextChargeSeconds(), true);
			timerIcon.SetActive(true);
			tfBottomDesc.gameObject.SetActive(false);
			buyTypeButton.SetActive(false);
			okTypeButton.SetActive(true);
			_isBuyType = false;
		}

		private void SetBuyDisplay()
		{
			tfCount.gameObject.SetActive(true);
			tfFull.gameObject.SetActive(false);
			tfTitle.text = "Need more lives?";
			tfCount.text = SingletonForGameObject<LifeManager>.Instance.currentLife.ToString();
			tfPrice.text = _nPrice.ToString();
			tfTopDesc.text = "Get lives to play levels!";
			tfTimer.text = Utils.parseMinSec((int)SingletonForGameObject<LifeManager>.Instance.GetNextChargeSeconds(), true);
			timerIcon.SetActive(true);
			tfBottomDesc.gameObject.SetActive(false);
			buyTypeButton.SetActive(true);
			okTypeButton.SetActive(false);
			_isBuyType = true;
		}

		public void OnBtnLife()
		{
			SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_button_tap);
			// Read once before any purchase and passed to both AppEventManager calls.
			int credit = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.credit;
			if (_isBuyType)
			{
				// On success the jewels are consumed, the lobby UI is told, and the purchase is
				// sent with id 51 (the same id goes to JewelSpent). Then 5 lives are added and the
				// full-lives push is scheduled. The layout is not changed here; Update sees the
				// life increase on the next frame and switches it.
				if (SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.CheckJewelBuyable(_nPrice))
				{
					SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.ConsumeJewel(_nPrice);
					SingletonForGameObject<LobbyUIManager>.Instance.OnConsumeJewel();
					Singleton<NetworkManager>.Instance.ShopHardCurrencyItem(51);
					SingletonForGameObject<LifeManager>.Instance.Increase(5);
					Singleton<LocalPushManager>.Instance.SetLifeFullLocalPush();
					SingletonForGameObject<AppEventManager>.Instance.JewelSpent(51, _nPrice, credit);
					SingletonForGameObject<AppEventManager>.Instance.LifePurchased(credit);
				}
				else
				{
					// Not enough jewels: shake, negative sound, and the button is disabled so
					// repeat taps do nothing until OpenJewelShop runs.
					btnLife.gameObject.transform.DOShakePosition(0.5f, _shakePos, 30, 0f, true, true);
					SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_feedback_negative);
					btnLife.interactable = false;
					// Invoked by name, so the string must stay in step with the method name.
					Invoke("OpenJewelShop", 0.5f);
				}
			}
			else
			{
				// In the OK layouts the button opens game play and hides this popup without
				// calling _onClose.
				PopupSingletonForGameObject<PopupManager, AbstractPopup>.Instance.Show<PopupGamePlay>(E_Resource.PopupGamePlay);
				Hide();
			}
		}

		private void OpenJewelShop()
		{
			// Only a verified connection proceeds; otherwise the button is re-enabled and the
			// disconnected popup is shown.
			if (SingletonForGameObject<IRVManager>.Instance.currentNetStatus == InternetReachabilityVerifier.Status.NetVerified)
			{
				btnLife.interactable = false;
				// Stale shop info is fetched behind a cover, and both the success and failure
				// handlers hide that same cover type and re-enable the button.
				if (SingletonForGameObject<DataManager>.Instance.GetUserData().specVersionUserData.CheckShopInfoNeedUpdate())
				{
					SingletonForGameObject<CoverManager>.Instance.ShowImmediately(CoverManager.E_Type.PURCHASE_INITIALIZE, true);
					Singleton<NetworkManager>.Instance.ShopInfo(OnShopInfoComplete, OnShopInfoFail);
				}
				else
				{
					OnShopInfoComplete();
				}
			}
			else
			{
				btnLife.interactable = true;
				PopupSingletonForGameObject<PopupManager, AbstractPopup>.Instance.Show<PopupNetworkDisconnected>(E_Resource.PopupNetworkDisconnected);
			}
		}

		private void OnShopInfoComplete()
		{
			SingletonForGameObject<CoverManager>.Instance.Hide(CoverManager.E_Type.PURCHASE_INITIALIZE);
			// The jewel shop gets OnBuyJewel, and this panel stays hidden until that callback
			// shows it again; the layout is still the buy layout, so the player taps again to buy
			// lives.
			PopupSingletonForGameObject<PopupManager, AbstractPopup>.Instance.Show<PopupJewelShop>(E_Resource.PopupJewelShop).Set(E_JEWEL_FOR_WHAT.LIFE, OnBuyJewel);
			panel.SetActive(false);
			btnLife.interactable = true;
		}

		private void OnShopInfoFail()
		{
			SingletonForGameObject<CoverManager>.Instance.Hide(CoverManager.E_Type.PURCHASE_INITIALIZE);
			btnLife.interactable = true;
		}

		private void OnBuyJewel()
		{
			panel.SetActive(true);
		}

		public void OnBtnClose()
		{
			// The callback is optional; the popup hides either way.
			if (_onClose != null)
			{
				_onClose();
			}
			Hide();
		}

		public void Set(Action onClose_)
		{
			_onClose = onClose_;
		}
	}
}
