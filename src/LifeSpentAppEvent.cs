/*
 * Reports one spent life and its cause to the Facebook SDK and through SendAppEventToJandi.
 * Nothing is sent while FB is not initialized.
 */
using UnityEngine;
using Facebook.Unity;

namespace DorteRia
{
	/// <summary>
	/// One life lost and the action that cost it (PLAYER_ACTION, set by the caller).
	/// </summary>
	public class LifeSpentAppEvent : AppEventBase
	{
		string APPEVENT_NAME = "LIFE_SPENT";

		/// <summary>
		/// Sent as an empty string if the caller does not set it before makeAndFlushEvent.
		/// </summary>
		public string PLAYER_ACTION = string.Empty;

		public LifeSpentAppEvent()
		{
		}

		public void makeAndFlushEvent()
		{
			if (FB.IsInitialized == false)
				return;

			_params["PLAYER_ACTION"] = PLAYER_ACTION;
			// This is GameState's current level, which Lobby.StartLevel sets before it changes to
			// the level scene.
			_params["LEVEL_NUMBER"] = SingletonForGameObject<GameState>.Instance.CurrentLevel;
			_params["PLAYER_LIFE_REMAINS"] = SingletonForGameObject<LifeManager>.Instance.currentLife;
			_params["PLAYER_DAYS_SINCE_INSTALL"] = AppEventUtil.GetDaysSinceInstall();
			_params["PLAYER_LEVEL_HIGHEST_PLAYABLE"] = AppEventUtil.GetHighestPlayableLevel();
			_params["PLAYER_RANGE_50_HIGHEST_PLAYABLE"] = AppEventUtil.GetHighestPlayableLevel50Range();

			FB.LogAppEvent(APPEVENT_NAME, 1, _params);

			AppEventBase.SendAppEventToJandi(APPEVENT_NAME, 1, _params);
		}
	}

}
