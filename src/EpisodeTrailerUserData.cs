using System;
using System.Collections.Generic;

namespace DorteRia
{
	/// <summary>
	/// One episode's set: the furniture bought with its chosen type, the same as the server last
	/// confirmed it, and whether the episode's start dialogue was passed.
	/// </summary>
	[Serializable]
	public class EpisodeTrailerUserData
	{
		public int episodeID;
		public bool hasPassedStart;
		public List<FurnitureParamSpec> furnitureList = new List<FurnitureParamSpec>();
		public List<FurnitureParamSpec> serverFurnitureList = new List<FurnitureParamSpec>();

		/// <summary>
		/// The chosen type of a bought furniture, 0 when it is not bought.
		/// </summary>
		public int GetFurnitureType(int furnitureID_)
		{
			int i = furnitureList.FindIndex(f => f.furniture_id == furnitureID_);
			return i < 0 ? 0 : furnitureList[i].type;
		}

		public void SetFurniture(int furnitureID_, int type_)
		{
			Put(furnitureList, new FurnitureParamSpec { episode = episodeID, furniture_id = furnitureID_, type = type_ });
		}

		public void SetServerDataPoint(FurnitureParamSpec furniture_)
		{
			Put(serverFurnitureList, furniture_);
		}

		/// <summary>
		/// Changed = bought or retyped since the server last confirmed it.
		/// </summary>
		public List<FurnitureParamSpec> GetParamList(bool onlyChanged_)
		{
			return furnitureList.FindAll(f => !onlyChanged_ || !serverFurnitureList.Contains(f));
		}

		private static void Put(List<FurnitureParamSpec> list_, FurnitureParamSpec furniture_)
		{
			int i = list_.FindIndex(f => f.furniture_id == furniture_.furniture_id);
			if (i < 0)
			{
				list_.Add(furniture_);
			}
			else
			{
				list_[i] = furniture_;
			}
		}
	}
}
