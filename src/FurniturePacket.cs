using System;

namespace DorteRia
{
	/// <summary>
	/// One bought furniture of an episode with the type (style 1-3) chosen for it.
	/// </summary>
	[Serializable]
	public struct FurnitureParamSpec
	{
		public int episode;
		public int furniture_id;
		public int type;
	}

	[Serializable]
	public struct FurnitureSetReq
	{
		public int coin;
		public FurnitureParamSpec[] furniture;
	}

	/// <summary>
	/// furniture holds the records the server has stored.
	/// </summary>
	[Serializable]
	public struct FurnitureSetRes
	{
		public int error;
		public FurnitureParamSpec[] furniture;
		public SpecVersionParamData[] data_ver;
	}
}
