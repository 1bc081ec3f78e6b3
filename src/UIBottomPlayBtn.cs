using UnityEngine;
using UnityEngine.UI;
using DorteRia.PlayOn.RunAway.Ingame;

namespace DorteRia
{
	/// <summary>
	/// The lobby's play button showing the next level; a tap opens PopupGamePlay, or the life shop
	/// when no life is left.
	/// </summary>
	public class UIBottomPlayBtn : MonoBehaviour
	{
		public Button btnPlay;
		public Text tfLevel;

		void Awake()
		{
			btnPlay.onClick.AddListener(OnBtnPlay);
		}

		public void SetValue(int level_)
		{
			tfLevel.text = Utility.UseStringBuilder("Scene #{0}", level_);
		}

		private void OnBtnPlay()
		{
			SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_button_tap);

			LifeManager lifeManager = SingletonForGameObject<LifeManager>.Instance;
			bool hasLife = lifeManager.isUnlimitedMode || lifeManager.currentLife > 0;
			if (hasLife)
			{
				PopupSingletonForGameObject<PopupManager, AbstractPopup>.Instance.Show<PopupGamePlay>(E_Resource.PopupGamePlay);
			}
			else
			{
				PopupSingletonForGameObject<PopupManager, AbstractPopup>.Instance.Show<PopupLifeShop>(E_Resource.PopupLifeShop).Set(null);
			}
		}
	}
}
