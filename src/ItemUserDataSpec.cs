using UnityEngine;

namespace DorteRia
{
	/// <summary>
	/// The count of one item (ItemDefinition index), kept in PlayerPrefs with the count the server
	/// last confirmed; the item is "changed" while the two differ.
	/// </summary>
	public class ItemUserDataSpec
	{
		public int item_idx;
		public int item_cnt;

		private int _serverCnt;

		public void ParseData(int itemIdx_)
		{
			item_idx = itemIdx_;
			item_cnt = PlayerPrefs.GetInt(Utility.UseStringBuilder("item_cnt_{0}", item_idx), 0);
			_serverCnt = PlayerPrefs.GetInt(Utility.UseStringBuilder("item_srv_{0}", item_idx), 0);
		}

		public bool isChanged
		{
			get { return item_cnt != _serverCnt; }
		}

		public void SetCount(int count_)
		{
			item_cnt = count_;
			Save();
		}

		/// <summary>
		/// The server's count is taken as the item's count and marks it synced.
		/// </summary>
		public void SetServerDataPoint(int cnt)
		{
			item_cnt = cnt;
			_serverCnt = cnt;
			Save();
		}

		public int GetJewelPrice()
		{
			OptionSpecData option = SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData;
			switch (item_idx)
			{
				case ItemDefinition.ITEM_IDX_SINGLE_HAMMER:			return option.price_item_single_hammer;
				case ItemDefinition.ITEM_IDX_CROSS_HAMMER:			return option.price_item_double_hammer;
				case ItemDefinition.ITEM_IDX_BOOSTER_PACK_FIRE_BOMB:	return option.price_booster_firebome;
				case ItemDefinition.ITEM_IDX_BOOSTER_PACK_TV:		return option.price_booster_tv;
				case ItemDefinition.ITEM_IDX_BOOSTER_PACK_PLANE:		return option.price_booster_plane;
				case ItemDefinition.ITEM_IDX_FIVE_MOVE:				return option.price_five_move;
				case ItemDefinition.ITEM_IDX_LIFE:					return option.price_full_lives;
			}
			return 0;
		}

		private void Save()
		{
			PlayerPrefs.SetInt(Utility.UseStringBuilder("item_cnt_{0}", item_idx), item_cnt);
			PlayerPrefs.SetInt(Utility.UseStringBuilder("item_srv_{0}", item_idx), _serverCnt);
			PlayerPrefs.Save();
		}
	}
}
