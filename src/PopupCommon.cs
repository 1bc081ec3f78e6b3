using System;
using UnityEngine.UI;

namespace DorteRia.PopupSystem
{
	/// <summary>
	/// Message popup with one OK button, which runs the given callback and then hides.
	/// </summary>
	public class PopupCommon : AbstractPopup
	{
		public Text tfMessage;
		public Button btnOk;

		private Action _onOk;

		protected override void DorteRiaAwake()
		{
			base.DorteRiaAwake();
			btnOk.onClick.AddListener(OnBtnOk);
		}

		public void SetType(string message_, Action onOk_)
		{
			tfMessage.text = message_;
			_onOk = onOk_;
		}

		private void OnBtnOk()
		{
			// Cleared first so a reused popup never calls an old callback.
			Action onOk = _onOk;
			_onOk = null;
			if (onOk != null)
			{
				onOk();
			}
			Hide();
		}
	}
}
