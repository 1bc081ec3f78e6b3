using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace DorteRia
{
	/// <summary>
	/// Top bar showing the coins; popups slide its panel in and out.
	/// </summary>
	public class UITopCoinBar : MonoBehaviour
	{
		public GameObject panel;
		public Text tfValue;

		/// <summary>
		/// isAnimate_ pops the number to mark the change.
		/// </summary>
		public void SetValue(int value_, bool isAnimate_)
		{
			tfValue.text = value_.ToString();
			if (isAnimate_)
			{
				tfValue.transform.localScale = 1.2f * Utils.v3One;
				tfValue.transform.DOScale(1f, 0.3f);
			}
		}
	}
}
