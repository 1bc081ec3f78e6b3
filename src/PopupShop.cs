/*
 * An animator-driven popup whose apply and cancel buttons both just hide it; their listeners are
 * attached in DorteRiaAwake after the base setup runs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorteRia
{
	public class PopupShop : AnimatorPopup
	{
		public Button buttonApply;
		public Button buttonCancel;

		public Sprite sprite;
		
		//------------------------------------------------
		protected override void DorteRiaAwake()
		{
			base.DorteRiaAwake();
			
			buttonApply.onClick.AddListener(OnClickApply);
			buttonCancel.onClick.AddListener(OnClickCancel);
		}

		//------------------------------------------------
		private void OnClickApply()
		{
			Hide();
		}
		//------------------------------------------------
		private void OnClickCancel()
		{
			Hide();
		}
		//------------------------------------------------
		protected override void DorteRiaOnDestroy()
		{
			base.DorteRiaOnDestroy();
		}
	}
}
