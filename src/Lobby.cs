using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DorteRia
{
	/// <summary>
	/// The lobby scene: the focused episode's trailer, its UI, starting a level, and buying or
	/// restyling furniture up to the episode's end.
	/// </summary>
	public class Lobby : SingletonForGameObject<Lobby>
	{
		public LobbyCheat lobbyCheat;

		/// <summary>
		/// Time the trailer's complete effect is watched before the end dialogue.
		/// </summary>
		private const float COMPLETE_EFFECT_SECONDS = 2f;

		private bool _hasInit = false;
		private bool _isStartScriptWaiting = false;
		private bool _hasAskedName = false;
		private int _selectType;

		public void StartScene(BaseSceneParam param_)
		{
			Debug.Log("[Lobby] start");
			SetVisible(true);

			SceneParamData param = param_ as SceneParamData;
			bool isFromRoadmap = param != null && param.fromScene == SceneType.E_ROADMAP;
			TrailerManager trailerManager = SingletonForGameObject<TrailerManager>.Instance;
			// A watched episode comes back with its own trailer: a past one as finished, a new one
			// as the current.
			if (isFromRoadmap && UserData.FOCUSED_EPISODE < GetBasicUserData().lobbyEpisode)
				trailerManager.BringPastTrailer(UserData.FOCUSED_EPISODE);
			else if (isFromRoadmap && param.isQuit)
				trailerManager.UpgradeToNextEpisode();
			else
				trailerManager.Initialize();

			SingletonForGameObject<LobbyUIManager>.Instance.StartScene();
			// LobbyCheat adds its listeners on each StartScene, so it is started once.
			if (_hasInit == false)
			{
				_hasInit = true;
				lobbyCheat.StartScene();
			}
			SingletonForGameObject<SoundManager>.Instance.bgm.Play(E_BGM.st_bgm_lobby_default);
			SingletonForGameObject<SceneTransitionManager>.Instance.isSceneReady = true;

			// The daily reward comes first; the rest of the start follows its close.
			_isStartScriptWaiting = param != null && param.state == SceneParamData.State.TYPE1;
			if (GameConfig.HAS_DAILY_REWARD)
			{
				GameConfig.HAS_DAILY_REWARD = false;
				PopupSingletonForGameObject<PopupManager, AbstractPopup>.Instance.Show<PopupDailyReward>(E_Resource.PopupDailyReward).Set(OnLobbyReady);
			}
			else
			{
				OnLobbyReady();
			}
		}

		public void EndScene()
		{
			lobbyCheat.EndScene();
			SetVisible(false);
		}

		private void SetVisible(bool isVisible_)
		{
			gameObject.SetActive(isVisible_);
			SingletonForGameObject<LobbyUIManager>.Instance.gameObject.SetActive(isVisible_);
			SingletonForGameObject<TrailerManager>.Instance.gameObject.SetActive(isVisible_);
		}

		/// <summary>
		/// A player without a name is asked for one first, once a start. An episode whose last
		/// furniture was bought before the game closed is finished now; otherwise the start
		/// dialogue plays when its start was not passed.
		/// </summary>
		private void OnLobbyReady()
		{
			if (GetBasicUserData().hasSetName == false && _hasAskedName == false)
			{
				_hasAskedName = true;
				AskUserName();
				return;
			}

			int episode = UserData.FOCUSED_EPISODE;
			if (episode == GetBasicUserData().episodeID && IsEpisodeComplete(episode))
			{
				List<Table_furnitureRow> rowList = SingletonForGameObject<DataManager>.Instance.GetSpecData().furnitureSpecData.GetEpisodeFurniture(episode).furnitureRowList;
				StartCoroutine(EpisodeCompleteStep(episode, rowList[rowList.Count - 1].furnitureID));
			}
			else if (_isStartScriptWaiting)
			{
				_isStartScriptWaiting = false;
				SingletonForGameObject<ScriptManager>.Instance.PlayScript(episode, ScriptManager.SCRIPT_START, null);
			}
		}

		/// <summary>
		/// BoardUserName saves a new name or closes without one; the lobby's start goes on after.
		/// </summary>
		private void AskUserName()
		{
			GameObject board = Instantiate(SingletonForGameObject<ResourceManager>.Instance.Get(E_Resource.BoardUserName));
			board.transform.SetParent(SingletonForGameObject<LobbyUIManager>.Instance.transform, false);
			SingletonForGameObject<AppEventManager>.Instance.UserNameAsked();
			board.GetComponent<BoardUserName>().SetAction(delegate
			{
				Destroy(board);
				if (GetBasicUserData().hasSetName)
					SingletonForGameObject<AppEventManager>.Instance.UserNameInput(GetBasicUserData().name);
				OnLobbyReady();
			});
		}

		#region Level start

		/// <summary>
		/// boosterFlag_: bit i set = booster slot i chosen. Past the last level (gid max_level + 1)
		/// the last one is played again: the "Max Level" that PopupGamePlay shows.
		/// </summary>
		public void GameStart(int boosterFlag_)
		{
			int maxLevel = SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.max_level;
			StartLevel(Mathf.Min(GetBasicUserData().gid, maxLevel), boosterFlag_);
		}

		public void GameStart2(int level_)
		{
			StartLevel(level_, 0);
		}

		private void StartLevel(int level_, int boosterFlag_)
		{
			Debug.Log(Utility.UseStringBuilder("[Lobby] level {0} start, boosters {1}", level_, boosterFlag_));
			SingletonForGameObject<LifeManager>.Instance.Decrease();

			ItemUserData itemUserData = SingletonForGameObject<DataManager>.Instance.GetUserData().itemUserData;
			for (int i = 0; (boosterFlag_ >> i) > 0; ++i)
			{
				if (((boosterFlag_ >> i) & 1) == 1)
					itemUserData.OnUseItem(itemUserData.GetBoosterIdx(i));
			}

			GameState gameState = SingletonForGameObject<GameState>.Instance;
			gameState.CurrentLevel = level_;
			gameState.boosterFlag = boosterFlag_;
			gameState.isRetryRequested = false;
			gameState.isQuitRequested = false;
			gameState.CurrentRewardCoin = SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.coin_reward_per_level_clear;
			gameState.collectTargets = new List<CollectData>();
			ResPacketLevelData level = SingletonForGameObject<DataManager>.Instance.LoadLevelData(level_);
			if (level != null && level.game != null && level.game.Count > 0)
			{
				gameState.CurrentMove = level.game[0].move_cnt;
				gameState.RemainMove = level.game[0].move_cnt;
				// "type,count" parts joined by '-', as PopupGamePlay reads them.
				foreach (string condition in level.game[0].clear_condition.Split('-'))
				{
					CollectData data = new CollectData();
					data.ParseData(condition);
					gameState.collectTargets.Add(data);
				}
			}

			SingletonForGameObject<AppEventManager>.Instance.LevelStarted();
			SingletonForGameObject<SceneTransitionManager>.Instance.ChangeScene(SceneType.E_INGAME, null);
		}

		#endregion

		#region Furniture

		/// <summary>
		/// Previews a style; the last one previewed is the one confirmed.
		/// </summary>
		public void OnSelectFurniture(int furnitureID_, int type_)
		{
			_selectType = type_;
			SingletonForGameObject<TrailerManager>.Instance.OnSelectFurniture(furnitureID_, type_);
		}

		public void OnCancleFurniture()
		{
			SingletonForGameObject<TrailerManager>.Instance.OnCancleIcon();
		}

		public void OnChangeCancleFurniture()
		{
			SingletonForGameObject<TrailerManager>.Instance.OnChangeCancelIcon();
		}

		/// <summary>
		/// Buys a new furniture for its price in coins; with too few coins the preview is undone and
		/// nothing is bought. The last furniture of the episode finishes it.
		/// </summary>
		public void OnConfirmFurniture(int furnitureID_)
		{
			int episode = UserData.FOCUSED_EPISODE;
			BasicUserData user = GetBasicUserData();
			int price = SingletonForGameObject<DataManager>.Instance.GetSpecData().furnitureSpecData.GetEpisodeFurniture(episode).GetFurniturePrice(furnitureID_);
			if (user.coin < price)
			{
				Debug.Log(Utility.UseStringBuilder("[Lobby] furniture {0} costs {1} coins, {2} owned", furnitureID_, price, user.coin));
				SingletonForGameObject<TrailerManager>.Instance.OnCancleIcon();
				return;
			}

			user.UpdateForBuyFurniture(price);
			SingletonForGameObject<DataManager>.Instance.GetUserData().trailerUserData.SetFurniture(episode, furnitureID_, _selectType);
			SingletonForGameObject<TrailerManager>.Instance.OnConfirmIcon();
			Singleton<NetworkManager>.Instance.FurnitureSet(episode);
			SingletonForGameObject<AppEventManager>.Instance.MetaBuyFurnitureAppEvent(episode, furnitureID_, _selectType);

			SingletonForGameObject<TrailerManager>.Instance.ShowTrailerGaugeFillEffect();
			LobbyUIManager lobbyUI = SingletonForGameObject<LobbyUIManager>.Instance;
			lobbyUI.uiTopCoinBar.SetValue(user.coin, true);
			lobbyUI.uiBottomTrailerProgress.Refresh();

			if (IsEpisodeComplete(episode))
				StartCoroutine(EpisodeCompleteStep(episode, furnitureID_));
			else
				SingletonForGameObject<ScriptManager>.Instance.PlayScript(episode, furnitureID_, null);
		}

		/// <summary>
		/// Keeps the new style of a bought furniture.
		/// </summary>
		public void OnChangeFurniture(int furnitureID_)
		{
			int episode = UserData.FOCUSED_EPISODE;
			SingletonForGameObject<DataManager>.Instance.GetUserData().trailerUserData.SetFurniture(episode, furnitureID_, _selectType);
			SingletonForGameObject<TrailerManager>.Instance.OnConfirmIcon();
			Singleton<NetworkManager>.Instance.FurnitureSet(episode);
			SingletonForGameObject<AppEventManager>.Instance.MetaChangeFurnitureAppEvent(episode, furnitureID_, _selectType);
		}

		private bool IsEpisodeComplete(int episodeID_)
		{
			EpisodeTrailerUserData trailer = SingletonForGameObject<DataManager>.Instance.GetUserData().trailerUserData.GetEpisodeTrailer(episodeID_);
			List<Table_furnitureRow> rowList = SingletonForGameObject<DataManager>.Instance.GetSpecData().furnitureSpecData.GetEpisodeFurniture(episodeID_).furnitureRowList;
			return rowList.TrueForAll(row => trailer.GetFurnitureType(row.furnitureID) > 0);
		}

		/// <summary>
		/// The trailer's complete effect, the end dialogue, PopupEpisodeComplete, then the episode is
		/// cleared and the roadmap shows it.
		/// </summary>
		private IEnumerator EpisodeCompleteStep(int episodeID_, int furnitureID_)
		{
			SingletonForGameObject<TrailerManager>.Instance.ShowCompleteEffect();
			yield return YieldInstructionCache.WaitForSeconds(COMPLETE_EFFECT_SECONDS);

			SingletonForGameObject<ScriptManager>.Instance.PlayScript(episodeID_, ScriptManager.SCRIPT_END, delegate
			{
				PopupSingletonForGameObject<PopupManager, AbstractPopup>.Instance.Show<PopupEpisodeComplete>(E_Resource.PopupEpisodeComplete).Set(delegate
				{
					OnEpisodeComplete(episodeID_, furnitureID_);
				});
			});
		}

		private void OnEpisodeComplete(int episodeID_, int furnitureID_)
		{
			GetBasicUserData().UpdateForEpisodeClear();
			SingletonForGameObject<AppEventManager>.Instance.EpisodeCompleted();
			SingletonForGameObject<AppEventManager>.Instance.MetaStageCompletedAppEvent(episodeID_, furnitureID_);

			RoadmapSceneParam param = new RoadmapSceneParam();
			param.fromClear = true;
			SingletonForGameObject<SceneTransitionManager>.Instance.ChangeScene(SceneType.E_ROADMAP, param);
		}

		#endregion

		private BasicUserData GetBasicUserData()
		{
			return SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData;
		}
	}
}
