/*
 * Fills the no-lives event with the level in play, the session time and progress values, and sends
 * it to Facebook App Events and the AppEventBase sender; with the SDK not yet initialized nothing
 * is sent.
 */
using UnityEngine;
using Facebook.Unity;

namespace DorteRia
{
	/// <summary>
	/// The first time since install that no life is left (AppEventManager sends it once).
	/// </summary>
	public class FirstTimeNoMoreLivesAppEvent : AppEventBase
	{
		string APPEVENT_NAME = "FIRST_TIME_NO_MORE_LIVES";

		public FirstTimeNoMoreLivesAppEvent()
		{
		}

		public void makeAndFlushEvent()
		{
			if (FB.IsInitialized == false)
				return;

			_params["LEVEL_NUMBER"] = SingletonForGameObject<GameState>.Instance.CurrentLevel;
			// Counts seconds of the whole app run, truncated: 61.7 seconds is sent as 61.
			_params["SESSION_TIME_SO_FAR"] = (int)Time.realtimeSinceStartup;
			_params["PLAYER_DAYS_SINCE_INSTALL"] = AppEventUtil.GetDaysSinceInstall();
			_params["PLAYER_LEVEL_HIGHEST_PLAYABLE"] = AppEventUtil.GetHighestPlayableLevel();
			_params["PLAYER_RANGE_50_HIGHEST_PLAYABLE"] = AppEventUtil.GetHighestPlayableLevel50Range();

			FB.LogAppEvent(APPEVENT_NAME, 1, _params);

			AppEventBase.SendAppEventToJandi(APPEVENT_NAME, 1, _params);
		}
	}

}
