using UnityEngine;
using Facebook.Unity;

namespace DorteRia
{
	/// <summary>
	/// Sent when a level starts; also starts the level's count of bought moves.
	/// </summary>
	public class LevelStartedAppEvent : AppEventBase
	{
		string APPEVENT_NAME = "LEVEL_STARTED";

		public LevelStartedAppEvent()
		{
		}

		public void makeAndFlushEvent()
		{
			// Moves bought from now on belong to this level, whether or not the event is sent.
			AppEventUtil.OUTOFMOVE_CNT = 0;

			if (FB.IsInitialized == false)
				return;

			BasicUserData userData = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData;
			_params["LEVEL_NUMBER"] = SingletonForGameObject<GameState>.Instance.CurrentLevel;
			_params["LEVEL_FAIL_COUNT_STREAK"] = GameConfig.LEVEL_FAIL_COUNT_STREAK;
			_params["PLAYER_LIFE_REMAINS"] = SingletonForGameObject<LifeManager>.Instance.currentLife;
			_params["PLAYER_JEWEL_BALANCE_BEFORE_EVENT"] = userData.credit;
			_params["PLAYER_COIN_BALANCE_BEFORE_EVENT"] = userData.coin;
			_params["PLAYER_ITEM_REMAINS_ERASER"] = AppEventUtil.GetItemErasePossNum();
			_params["PLAYER_ITEM_REMAINS_SCISSORS"] = AppEventUtil.GetItemScissorsPossNum();
			_params["PLAYER_DAYS_SINCE_INSTALL"] = AppEventUtil.GetDaysSinceInstall();
			_params["PLAYER_LEVEL_HIGHEST_PLAYABLE"] = AppEventUtil.GetHighestPlayableLevel();
			_params["PLAYER_RANGE_50_HIGHEST_PLAYABLE"] = AppEventUtil.GetHighestPlayableLevel50Range();

			FB.LogAppEvent(APPEVENT_NAME, 1, _params);

			AppEventBase.SendAppEventToJandi(APPEVENT_NAME, 1, _params);
		}
	}

}
