using DG.Tweening;
using UnityEngine;

namespace DorteRia
{
	/// <summary>
	/// Effects of the in-game scene.
	/// </summary>
	public class GameSceneEffectManager : SingletonForGameObject<GameSceneEffectManager>
	{
		/// <summary>
		/// After delay_, throws a spinning coin from pos_ to the in-game coin counter, which adds
		/// amount_ when it lands.
		/// </summary>
		public void AddRewardSpinThrow(Vector3 pos_, float delay_, int amount_)
		{
			UIIngame uiIngame = SingletonForGameObject<IngameScene>.Instance.UIIngame;
			DOVirtual.DelayedCall(delay_, delegate
			{
				// A random bend, so the coins of one reward fly on different paths.
				SingletonForGameObject<CommonEffectManager>.Instance.AddSpinCoinThrow(pos_, uiIngame.tfRewardCoin.transform.position, Random.Range(0.3f, 0.7f),
					delegate { uiIngame.AddRewardCoin(amount_); });
			});
		}
	}
}
