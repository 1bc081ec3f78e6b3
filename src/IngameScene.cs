using UnityEngine;
using DorteRia.PlayOn.RunAway.Ingame;

namespace DorteRia
{
	/// <summary>
	/// The in-game scene Lobby.GameStart opens: it shows the level's collect targets in
	/// PopupIngameStartSlide, and takes what the match-3 board reports (cleared, out of moves, no
	/// possible move, quit) to the popups that follow. The board itself is not part of this code.
	/// </summary>
	public class IngameScene : SingletonForGameObject<IngameScene>
	{
		public UIIngame UIIngame;

		public void StartScene(BaseSceneParam param_)
		{
			gameObject.SetActive(true);
			SingletonForGameObject<SceneTransitionManager>.Instance.isSceneReady = true;
			GetPopupManager().Show<PopupIngameStartSlide>(E_Resource.PopupIngameStartSlide).Set(OnLevelGoesOn);
		}

		public void EndScene()
		{
			gameObject.SetActive(false);
		}

		/// <summary>
		/// The board cleared every target with leftMove_ moves to spare: the complete slide, the
		/// reward, then the clear is saved, sent and logged and the lobby shows it.
		/// </summary>
		public void OnLevelCleared(int leftMove_)
		{
			SingletonForGameObject<GameState>.Instance.RemainMove = leftMove_;
			GetPopupManager().Show<PopupLevelCompleteSlide>(E_Resource.PopupLevelCompleteSlide).Set(delegate
			{
				GetPopupManager().Show<PopupLevelReward>(E_Resource.PopupLevelReward).Set(delegate
				{
					OnLevelRewarded(leftMove_);
				});
			});
		}

		/// <summary>
		/// The board ran out of moves: PopupIngameOutOfMoves sells five more or leads to its retry
		/// board.
		/// </summary>
		public void OnOutOfMoves()
		{
			GameState gameState = SingletonForGameObject<GameState>.Instance;
			gameState.CurrentMove = 0;
			gameState.RemainMove = 0;
			GetPopupManager().Show<PopupIngameOutOfMoves>(E_Resource.PopupIngameOutOfMoves).Set(OnOutOfMovesClose);
		}

		/// <summary>
		/// The board has no possible move left; the level goes on once the notice has passed.
		/// </summary>
		public void OnNoPossibleMove()
		{
			GetPopupManager().Show<PopupNoPossibleMove>(E_Resource.PopupIngameNoPossibleMoves).Set(OnLevelGoesOn);
		}

		/// <summary>
		/// The player tapped quit on the board.
		/// </summary>
		public void OnQuit()
		{
			GetPopupManager().Show<PopupGameQuit>(E_Resource.PopupGameQuit).Set(OnQuitClose);
		}

		private void OnLevelGoesOn()
		{
			Debug.Log(Utility.UseStringBuilder("[IngameScene] level {0}: {1} moves, {2} targets", SingletonForGameObject<GameState>.Instance.CurrentLevel,
				SingletonForGameObject<GameState>.Instance.CurrentMove, SingletonForGameObject<GameState>.Instance.collectTargets.Count));
		}

		/// <summary>
		/// The events report the balances from before the reward is added.
		/// </summary>
		private void OnLevelRewarded(int leftMove_)
		{
			SingletonForGameObject<AppEventManager>.Instance.LevelCompleted();
			SingletonForGameObject<AppEventManager>.Instance.LevelClearRatePercentage(true);
			SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.UpdateForLevelClear();
			Singleton<NetworkManager>.Instance.GameEnd(leftMove_);
			GoToLobby();
		}

		/// <summary>
		/// Bought moves go on with the level; a retry starts it again through the lobby's level
		/// start, with the boosters chosen on the retry board; giving up returns to the lobby.
		/// </summary>
		private void OnOutOfMovesClose()
		{
			GameState gameState = SingletonForGameObject<GameState>.Instance;
			if (gameState.isRetryRequested)
				SingletonForGameObject<Lobby>.Instance.GameStart(gameState.boosterFlag);
			else if (gameState.RemainMove > 0)
				OnLevelGoesOn();
			else
				GoToLobby();
		}

		private void OnQuitClose()
		{
			if (SingletonForGameObject<GameState>.Instance.isQuitRequested)
				GoToLobby();
			else
				OnLevelGoesOn();
		}

		private void GoToLobby()
		{
			SingletonForGameObject<SceneTransitionManager>.Instance.ChangeScene(SceneType.E_LOBBY, null);
		}

		private PopupManager GetPopupManager()
		{
			return PopupSingletonForGameObject<PopupManager, AbstractPopup>.Instance;
		}
	}
}
