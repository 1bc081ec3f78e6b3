/*
 * Reports a failed level to the Facebook SDK and, with the same parameters, through
 * SendAppEventToJandi. While FB is not initialized it returns before reading anything. It sends
 * the same fields as LevelClearedAppEvent plus the session's fail count.
 */
using UnityEngine;
using Facebook.Unity;

namespace DorteRia
{
	/// <summary>
	/// Sent when a level is failed, with the fail counters the retry board has already raised.
	/// </summary>
	public class LevelFailedAppEvent : AppEventBase
	{
		string APPEVENT_NAME = "LEVEL_FAILED";

		public LevelFailedAppEvent()
		{
		}

		public void makeAndFlushEvent()
		{
			if (FB.IsInitialized == false)
				return;

			BasicUserData userData = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData;
			_params["LEVEL_NUMBER"] = SingletonForGameObject<GameState>.Instance.CurrentLevel;
			// Both fail counters are read as they are now, so the caller must raise them before
			// this runs for the failure to count in its own event.
			_params["LEVEL_FAIL_COUNT_STREAK"] = GameConfig.LEVEL_FAIL_COUNT_STREAK;
			_params["SESSION_LEVEL_FAIL_COUNT"] = GameConfig.SESSION_LEVEL_FAIL_COUNT;
			_params["NUMBER_OF_MOVE_PURCHASED"] = AppEventUtil.OUTOFMOVE_CNT;
			_params["PLAYER_LIFE_REMAINS"] = SingletonForGameObject<LifeManager>.Instance.currentLife;
			_params["PLAYER_JEWEL_BALANCE_BEFORE_EVENT"] = userData.credit;
			_params["PLAYER_COIN_BALANCE_BEFORE_EVENT"] = userData.coin;
			_params["PLAYER_DAYS_SINCE_INSTALL"] = AppEventUtil.GetDaysSinceInstall();
			_params["PLAYER_LEVEL_HIGHEST_PLAYABLE"] = AppEventUtil.GetHighestPlayableLevel();
			_params["PLAYER_RANGE_50_HIGHEST_PLAYABLE"] = AppEventUtil.GetHighestPlayableLevel50Range();

			FB.LogAppEvent(APPEVENT_NAME, 1, _params);

			AppEventBase.SendAppEventToJandi(APPEVENT_NAME, 1, _params);
		}
	}

}
