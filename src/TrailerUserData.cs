using System;
using System.Collections.Generic;
using UnityEngine;

namespace DorteRia
{
	/// <summary>
	/// Furniture progress of every episode, saved as JSON under key "tud" after each change.
	/// </summary>
	[Serializable]
	public class TrailerUserData
	{
		private const string SAVE_KEY = "tud";

		public List<EpisodeTrailerUserData> episodeList = new List<EpisodeTrailerUserData>();

		public void ParseData()
		{
			if (PlayerPrefsManager.HasKey(SAVE_KEY))
			{
				episodeList = JsonUtility.FromJson<TrailerUserData>(PlayerPrefsManager.GetString(SAVE_KEY)).episodeList;
			}
		}

		/// <summary>
		/// An episode without a record gets an empty one (nothing bought, start not passed).
		/// </summary>
		public EpisodeTrailerUserData GetEpisodeTrailer(int episodeID)
		{
			EpisodeTrailerUserData episode = episodeList.Find(e => e.episodeID == episodeID);
			if (episode == null)
			{
				episode = new EpisodeTrailerUserData { episodeID = episodeID };
				episodeList.Add(episode);
			}
			return episode;
		}

		/// <summary>
		/// Records a bought furniture or its new type.
		/// </summary>
		public void SetFurniture(int episodeID, int furnitureID, int type)
		{
			GetEpisodeTrailer(episodeID).SetFurniture(furnitureID, type);
			Save();
		}

		public void SetPassedStart(int episodeID)
		{
			GetEpisodeTrailer(episodeID).hasPassedStart = true;
			Save();
		}

		public FurnitureParamSpec[] GetTrailerUserDataParam(int episodeID, bool onlyChanged)
		{
			return GetEpisodeTrailer(episodeID).GetParamList(onlyChanged).ToArray();
		}

		public FurnitureParamSpec[] GetAllTrailerUserParamArray(bool onlyChanged)
		{
			var list = new List<FurnitureParamSpec>();
			foreach (EpisodeTrailerUserData episode in episodeList)
			{
				list.AddRange(episode.GetParamList(onlyChanged));
			}
			return list.ToArray();
		}

		/// <summary>
		/// The records the server stored; they count as synced.
		/// </summary>
		public void SaveServerDataPoint(FurnitureParamSpec[] furniture)
		{
			if (furniture == null)
			{
				return;
			}
			foreach (FurnitureParamSpec spec in furniture)
			{
				GetEpisodeTrailer(spec.episode).SetServerDataPoint(spec);
			}
			Save();
		}

		private void Save()
		{
			PlayerPrefsManager.SetString(SAVE_KEY, JsonUtility.ToJson(this));
			PlayerPrefs.Save();
		}
	}
}
