/*
 * Network-error popup: Start slides the panel in from the right, and the wifi sign grows only
 * after the slide completes. Set stores the callback and type and fills in type-specific text, and
 * the stored type later decides what the close button does. The OnHide override runs the callback
 * once before the base hide. Type 2's close calls base.OnHide directly, which bypasses that
 * override, so the callback does not run on that path.
 */
using System;
using DG.Tweening;
using DG.Tweening.Core.Enums;
using UnityEngine;
using UnityEngine.UI;

namespace DorteRia.PlayOn.RunAway.Ingame
{
	public class PopupNetworkDisconnected : AbstractPopup
	{
		public GameObject panel;

		public Button btnOkay;

		public Button btnClose;

		public Text tfTitle;

		public Text tfDescription;

		public Text tfCode;

		public GameObject goWifiSign;

		public const int GENERAL_NET_FAIL = 0;

		public const int JEWEL_PURCHSE = 1;

		public const int INIT_CONFIG_NET_FAIL = 2;

		public const int INIT_VERIFY_NET_FAIL = 3;

		public const int FB_VERIFY_FAIL = 4;

		public Action _onClose;

		/// <summary>
		/// Matches the constants above; read by OnBtnClose to choose the close behaviour.
		/// </summary>
		public int _type;

		public void Start()
		{
			btnOkay.onClick.AddListener(OnBtnOkay);
			btnClose.onClick.AddListener(OnBtnClose);
			// Starts at zero scale so OnOpenComplete can grow it in.
			goWifiSign.transform.localScale = Utils.v3Zero;
			panel.gameObject.transform.localPosition = new Vector3(Screen.width, panel.gameObject.transform.localPosition.y, 0f);
			panel.gameObject.transform.DOLocalMoveX(0f, 0.6f).SetEase(Ease.OutBack).OnComplete(OnOpenComplete);
		}

		private void OnOpenComplete()
		{
			goWifiSign.transform.DOScale(1f, 0.6f).SetEase(Ease.OutBack);
		}

		private void OnBtnOkay()
		{
			Hide();
		}

		private void OnBtnClose()
		{
			switch (_type)
			{
			case 1:
				Hide();
				break;
			case 2:
				// Calls base.OnHide rather than Hide, so this class's OnHide override and its
				// callback are skipped.
				Singleton<NetworkManager>.Instance.Config(null, null);
				base.OnHide();
				break;
			case 3:
				Hide();
				break;
			default:
				Hide();
				break;
			}
		}

		protected override void OnHide()
		{
			if (_onClose != null)
			{
				_onClose();
				// Cleared so a second hide cannot call it again.
				_onClose = null;
			}
			base.OnHide();
		}

		public void Set(Action OnClose_, int type_ = 0, int errorcode_ = 0)
		{
			_onClose = OnClose_;
			_type = type_;
			// Reset to visible on every call; only type 3 hides it, leaving the okay button as the
			// only way out.
			btnClose.gameObject.SetActive(true);
			switch (type_)
			{
			case 1:
				break;
			case 2:
				tfTitle.text = "Network Disconnected";
				tfDescription.text = "Our server is temporarily unavailable. Do you want to proceed with local mode?";
				tfCode.gameObject.SetActive(true);
				// The code line shows the type and the error code, e.g. type 2 with error 17 gives
				// "Code: 2_17".
				tfCode.text = Utility.UseStringBuilder("Code: {0}_{1}", 2, errorcode_);
				break;
			case 3:
				tfTitle.text = "Network Disconnected";
				tfDescription.text = "Our server is temporarily unavailable. Do you want to proceed with local mode?";
				tfCode.gameObject.SetActive(true);
				tfCode.text = Utility.UseStringBuilder("Code: {0}_{1}", 3, errorcode_);
				btnClose.gameObject.SetActive(false);
				break;
			case 4:
				tfTitle.text = "Network Disconnected";
				tfDescription.text = "Fail to synchronize data with server. Please try again.";
				break;
			}
		}
	}
}
