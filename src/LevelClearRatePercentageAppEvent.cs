using UnityEngine;
using Facebook.Unity;

namespace DorteRia
{
	/// <summary>
	/// Each try of a level, cleared or not, with the share of that level's tries that were clears.
	/// The counts are kept per level in PlayerPrefs.
	/// </summary>
	public class LevelClearRatePercentageAppEvent : AppEventBase
	{
		string APPEVENT_NAME = "LEVEL_CLEAR_RATE_PERCENTAGE";

		public LevelClearRatePercentageAppEvent()
		{
		}

		public void makeAndFlushEvent(bool isClear)
		{
			int level = SingletonForGameObject<GameState>.Instance.CurrentLevel;

			// Counted before the guard so the rate stays right while the SDK is not ready.
			string tryKey = Utility.UseStringBuilder("lcrt{0}", level);
			string clearKey = Utility.UseStringBuilder("lcrc{0}", level);
			int tryCount = PlayerPrefs.GetInt(tryKey, 0) + 1;
			int clearCount = PlayerPrefs.GetInt(clearKey, 0) + (isClear ? 1 : 0);
			PlayerPrefs.SetInt(tryKey, tryCount);
			PlayerPrefs.SetInt(clearKey, clearCount);

			if (FB.IsInitialized == false)
				return;

			// Example: the 4th try of a level and its first clear gives 25.
			_params["LEVEL_NUMBER"] = level;
			_params["IS_CLEARED"] = isClear ? "YES" : "NO";
			_params["LEVEL_TRY_COUNT"] = tryCount;
			_params["LEVEL_CLEAR_RATE_PERCENTAGE"] = clearCount * 100 / tryCount;
			_params["PLAYER_LEVEL_HIGHEST_PLAYABLE"] = AppEventUtil.GetHighestPlayableLevel();

			FB.LogAppEvent(APPEVENT_NAME, 1, _params);

			AppEventBase.SendAppEventToJandi(APPEVENT_NAME, 1, _params);
		}
	}

}
