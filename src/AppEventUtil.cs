using System;
using Facebook.Unity;
using UnityEngine;

namespace DorteRia
{
	/// <summary>
	/// Player-state values shared by the app events, read from the saved profile, items, trailer
	/// data and PlayerPrefs. Day counts are calendar days in UTC, so 0 means "today".
	/// </summary>
	public static class AppEventUtil
	{
		public static string deviceID
		{
			get { return Utility.GetDeviceID(); }
		}

		/// <summary>
		/// Moves bought in the level being played; LevelStartedAppEvent sets it back to 0.
		/// </summary>
		public static int OUTOFMOVE_CNT = 0;

		/// <summary>
		/// The previous session's end as the saved profile held it. UserData keeps it here before
		/// loading the profile restamps session_end_time; 0 for a new profile.
		/// </summary>
		public static int LAST_SESSION_END_TIME = 0;

		private static int _sessionStartTime;

		/// <summary>
		/// Keeps this session's start.
		/// </summary>
		public static void recordSessionTime()
		{
			_sessionStartTime = Utils.GetCurrentTimeSecondFromEpoch();
		}

		private static BasicUserData GetBasicUserData()
		{
			return SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData;
		}

		private static DateTime GetUTCDate(int epochSeconds_)
		{
			return DateTimeOffset.FromUnixTimeSeconds(epochSeconds_).UtcDateTime.Date;
		}

		public static int GetDaysSinceCertainTimeUTC(int epochSeconds_)
		{
			return (DateTime.UtcNow.Date - GetUTCDate(epochSeconds_)).Days;
		}

		public static int GetDaysSinceInstall()
		{
			return GetDaysSinceCertainTimeUTC(GetBasicUserData().reg_date);
		}

		/// <summary>
		/// Install day as yyyy-MM-dd (UTC).
		/// </summary>
		public static string GetDateOfInstall()
		{
			return GetUTCDate(GetBasicUserData().reg_date).ToString("yyyy-MM-dd");
		}

		/// <summary>
		/// -1 when the player never paid.
		/// </summary>
		public static int GetDaysSinceLastPurchase()
		{
			BasicUserData userData = GetBasicUserData();
			if (userData.pay_cnt == 0 || userData.pay_date == 0)
				return -1;

			return GetDaysSinceCertainTimeUTC(userData.pay_date);
		}

		/// <summary>
		/// Uses the session end kept from before the profile was loaded, since loading restamps
		/// session_end_time; a new profile has no previous session and counts from this one's start.
		/// </summary>
		public static int GetDaysSinceLastSessionEnd()
		{
			int sessionEnd = LAST_SESSION_END_TIME > 0 ? LAST_SESSION_END_TIME : _sessionStartTime;
			return GetDaysSinceCertainTimeUTC(sessionEnd);
		}

		/// <summary>
		/// gid is the next level to play; past the last level it is max_level + 1, so it is capped.
		/// </summary>
		public static int GetHighestPlayableLevel()
		{
			int maxLevel = SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.max_level;
			return Mathf.Min(GetBasicUserData().gid, maxLevel);
		}

		/// <summary>
		/// The band of 50 the level falls in, e.g. level 73 gives "51-100".
		/// </summary>
		public static string GetHighestPlayableLevel50Range()
		{
			int from = (GetHighestPlayableLevel() - 1) / 50 * 50 + 1;
			return Utility.UseStringBuilder("{0}-{1}", from, from + 49);
		}

		/// <summary>
		/// The client is built for the Android store only (verify sends "android").
		/// </summary>
		public static string GetDevicePlatform()
		{
			return "android";
		}

		public static string UserAccountPlatform()
		{
			return FB.IsLoggedIn ? "facebook" : "guest";
		}

		public static float GetUserAveragePurchase()
		{
			BasicUserData userData = GetBasicUserData();
			if (userData.pay_cnt == 0)
				return 0f;

			return userData.pay_total / userData.pay_cnt;
		}

		public static int GetTrailerStageNum()
		{
			return GetBasicUserData().lobbyEpisode;
		}

		/// <summary>
		/// Furniture bought (opened) in the given stage; -1 means the current stage.
		/// </summary>
		public static int GetTrailerOpenedFurnitureNum(int stage_)
		{
			if (stage_ == -1)
				stage_ = GetTrailerStageNum();

			return SingletonForGameObject<DataManager>.Instance.GetUserData().trailerUserData.GetEpisodeTrailer(stage_).furnitureList.Count;
		}

		public static int GetItemErasePossNum()
		{
			return SingletonForGameObject<DataManager>.Instance.GetUserData().itemUserData.GetItemUserDatatSpecByIDX(ItemDefinition.ITEM_IDX_SINGLE_HAMMER).item_cnt;
		}

		public static int GetItemScissorsPossNum()
		{
			return SingletonForGameObject<DataManager>.Instance.GetUserData().itemUserData.GetItemUserDatatSpecByIDX(ItemDefinition.ITEM_IDX_CROSS_HAMMER).item_cnt;
		}
	}
}
