using System;

namespace DorteRia
{
	/// <summary>
	/// /game/end. item and booster carry only the counts changed since the server last confirmed
	/// them (absent when none changed).
	/// </summary>
	[Serializable]
	public struct GameEndReq
	{
		public int uid;
		public int level;
		public int coin;
		public int jewel;
		public bool success;
		public int move;
		public int life_time;
		public IngameItemUserParamSpec[] item;
		public BoosterUserParamSpec[] booster;
	}

	[Serializable]
	public struct GameEndRes
	{
		public int error;
		public IngameItemUserParamSpec[] item;
		public BoosterUserParamSpec[] booster;
		public SpecVersionParamData[] data_ver;
	}
}
