using UnityEngine;
using UnityEngine.UI;

namespace DorteRia
{
	/// <summary>
	/// The in-game scene's UI. In reward mode (a cleared level) its coin counter shows the coins,
	/// and each reward coin thrown to it adds its amount.
	/// </summary>
	public class UIIngame : MonoBehaviour
	{
		public Text tfRewardCoin;

		private int _coin;

		public void SetRewardMode()
		{
			_coin = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.coin;
			tfRewardCoin.gameObject.SetActive(true);
			tfRewardCoin.text = _coin.ToString();
		}

		public void AddRewardCoin(int amount_)
		{
			_coin += amount_;
			tfRewardCoin.text = _coin.ToString();
		}
	}
}
