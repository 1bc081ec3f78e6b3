using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DorteRia
{
	/// <summary>
	/// The lobby's bottom panel counting the focused episode's bought furniture; bought furniture
	/// flies to its icon, and its reward box shows until the episode's reward is opened.
	/// </summary>
	public class UIBottomTrailerProgress : SlidableUIBase
	{
		public Text tfProgress;
		public GameObject goIcon;
		public GameObject goReward;

		/// <summary>
		/// Shows "bought/total" for the focused episode.
		/// </summary>
		public void Refresh()
		{
			int episode = UserData.FOCUSED_EPISODE;
			EpisodeTrailerUserData trailer = SingletonForGameObject<DataManager>.Instance.GetUserData().trailerUserData.GetEpisodeTrailer(episode);
			List<Table_furnitureRow> rowList = SingletonForGameObject<DataManager>.Instance.GetSpecData().furnitureSpecData.GetEpisodeFurniture(episode).furnitureRowList;
			int boughtCount = rowList.FindAll(row => trailer.GetFurnitureType(row.furnitureID) > 0).Count;
			tfProgress.text = Utility.UseStringBuilder("{0}/{1}", boughtCount, rowList.Count);
		}

		public void SetRewardVisible(bool isVisible_)
		{
			goReward.SetActive(isVisible_);
		}

		public Vector3 GetIconPos()
		{
			return goIcon.transform.position;
		}
	}
}
