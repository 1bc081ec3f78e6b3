using System;

namespace DorteRia
{
	/// <summary>
	/// Settings and session-wide values shared by the game's classes.
	/// </summary>
	public static class GameConfig
	{
		/// <summary>
		/// The client's data version, compared with the version the server's config answers.
		/// </summary>
		public const int CLIENT_VERSION = 39;

		/// <summary>
		/// Base address of the game server: the environment variable GAME_SERVER_URL when set.
		/// </summary>
		public static string SERVER_URL = string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_URL"))
			? "https://api.game-server.example/v1" : Environment.GetEnvironmentVariable("GAME_SERVER_URL");

		/// <summary>
		/// True plays without the server (the nickname is then kept locally only).
		/// </summary>
		public static bool IS_LOCAL = false;

		// Verify request log, appended by NetworkManager.
		public static string TEMP_VERIFY = string.Empty;
		public static int CA_UID;
		public static bool IS_NEWMEMBER;
		public static bool HAS_DAILY_REWARD;

		public static int LEVEL_FAIL_COUNT_STREAK;
		public static int SESSION_LEVEL_FAIL_COUNT;
		public static bool UNLIMITED_LIFE_MODE;
		public static int NUMBER_OF_MOVE_PURCHASED;
		public static int HOW_MANY_CLICKS_BEFORE_FURNITURE_BUY;

		/// <summary>
		/// Stored credit = (jewels + creditAddFactor) * creditMulFactor; 0 and 1 keep it equal to
		/// the jewel count, as the server data and the jewel checks read it.
		/// </summary>
		public static int creditAddFactor = 0;
		public static int creditMulFactor = 1;
	}
}
