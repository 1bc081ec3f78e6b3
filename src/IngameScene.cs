using UnityEngine;

namespace DorteRia
{
	/// <summary>
	/// The in-game scene Lobby.GameStart opens: it shows the level's collect targets in
	/// PopupIngameStartSlide. The match-3 board is not part of this code.
	/// </summary>
	public class IngameScene : SingletonForGameObject<IngameScene>
	{
		public UIIngame UIIngame;

		public void StartScene(BaseSceneParam param_)
		{
			gameObject.SetActive(true);
			SingletonForGameObject<SceneTransitionManager>.Instance.isSceneReady = true;
			PopupSingletonForGameObject<PopupManager, AbstractPopup>.Instance.Show<PopupIngameStartSlide>(E_Resource.PopupIngameStartSlide).Set(OnStartSlideClose);
		}

		public void EndScene()
		{
			gameObject.SetActive(false);
		}

		private void OnStartSlideClose()
		{
			Debug.Log(Utility.UseStringBuilder("[IngameScene] level {0}: {1} moves, {2} targets", SingletonForGameObject<GameState>.Instance.CurrentLevel,
				SingletonForGameObject<GameState>.Instance.CurrentMove, SingletonForGameObject<GameState>.Instance.collectTargets.Count));
		}
	}
}
