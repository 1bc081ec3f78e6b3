using System;

namespace DorteRia
{
	/// <summary>
	/// Version of one spec table on the server ("shop" = the jewel shop).
	/// </summary>
	[Serializable]
	public struct SpecVersionParamData
	{
		public string spec;
		public int version;
	}

	[Serializable]
	public struct IngameItemUserParamSpec
	{
		public int item_id;
		public int cnt;
	}

	/// <summary>
	/// The server's profile. life_time is the epoch second the unlimited life ends.
	/// </summary>
	[Serializable]
	public struct UserResData
	{
		public int uid;
		public string nickname;
		public int level;
		public int stage;
		public int coin;
		public int jewel;
		public int life_time;
		public int reg_date;
		public int login_date;
		public int pay_cnt;
		public float pay_total;
		public int pay_date;
	}

	[Serializable]
	public struct NicknameReq
	{
		public string nickname;
	}

	[Serializable]
	public struct NicknameRes
	{
		public int error;
	}

	[Serializable]
	public struct UserUpdateReq
	{
		public int coin;
		public int level;
		public int jewel;
		public int life_time;
	}

	[Serializable]
	public struct UserUpdateRes
	{
		public int error;
	}

	[Serializable]
	public struct UserGetReq
	{
	}

	[Serializable]
	public struct UserGetRes
	{
		public int error;
		public string message;
		public int daily_reward;		// 1 when a daily reward is due
		public SpecVersionParamData[] data_ver;
		public UserResData user;
	}

	[Serializable]
	public struct UserBoosterGetReq
	{
	}

	[Serializable]
	public struct UserBoosterGetRes
	{
		public int error;
	}

	[Serializable]
	public struct UserBoosterSetReq
	{
		public BoosterUserParamSpec[] booster;
	}

	[Serializable]
	public struct UserBoosterSetRes
	{
		public int error;
	}

	[Serializable]
	public struct UserIngameItemGetReq
	{
	}

	/// <summary>
	/// Also the answer to UserIngameItemSetReq.
	/// </summary>
	[Serializable]
	public struct UserIngameItemGetRes
	{
		public int error;
		public IngameItemUserParamSpec[] item;
	}

	[Serializable]
	public struct UserIngameItemSetReq
	{
		public IngameItemUserParamSpec[] item;
	}

	[Serializable]
	public struct DailyRewardSetReq
	{
	}
}
