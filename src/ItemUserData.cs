using System.Collections.Generic;
using UnityEngine;

namespace DorteRia
{
	/// <summary>
	/// The player's items, one spec per ItemDefinition index. Item 31 (unlimited life) counts the
	/// epoch second the unlimited life ends, the value BasicUserData.life_time and the server's
	/// life_time hold.
	/// </summary>
	public class ItemUserData
	{
		private static readonly int[] ITEM_IDX_LIST =
		{
			ItemDefinition.ITEM_IDX_SINGLE_HAMMER, ItemDefinition.ITEM_IDX_CROSS_HAMMER,
			ItemDefinition.ITEM_IDX_BOOSTER_PACK_FIRE_BOMB, ItemDefinition.ITEM_IDX_BOOSTER_PACK_TV, ItemDefinition.ITEM_IDX_BOOSTER_PACK_PLANE,
			ItemDefinition.ITEM_IDX_UNLIMITED_LIFE, ItemDefinition.ITEM_IDX_FIVE_MOVE, ItemDefinition.ITEM_IDX_LIFE
		};

		private List<ItemUserDataSpec> _specList = new List<ItemUserDataSpec>();

		public void ParseData()
		{
			for (int i = 0; i < ITEM_IDX_LIST.Length; ++i)
			{
				var spec = new ItemUserDataSpec();
				spec.ParseData(ITEM_IDX_LIST[i]);
				_specList.Add(spec);
			}
		}

		public void Update()
		{
			// Server data (UpdateWithServerData) can move the unlimited life's end; item 31 follows it.
			int lifeTime = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.life_time;
			ItemUserDataSpec spec = GetItemUserDatatSpecByIDX(ItemDefinition.ITEM_IDX_UNLIMITED_LIFE);
			if (spec.item_cnt != lifeTime)
			{
				spec.SetCount(lifeTime);
			}
		}

		/// <summary>
		/// Null for an index ItemDefinition does not list.
		/// </summary>
		public ItemUserDataSpec GetItemUserDatatSpecByIDX(int idx)
		{
			return _specList.Find(spec => spec.item_idx == idx);
		}

		/// <summary>
		/// Booster slot 0, 1, 2 of the level start popup: items 21, 22, 23.
		/// </summary>
		public int GetBoosterIdx(int slotIndex)
		{
			return ItemDefinition.ITEM_IDX_BOOSTER_PACK_FIRE_BOMB + slotIndex;
		}

		public void OnGetItem(int itemIdx, int count)
		{
			ItemUserDataSpec spec = GetItemUserDatatSpecByIDX(itemIdx);
			spec.SetCount(spec.item_cnt + count);
		}

		/// <summary>
		/// One use of an item (a booster at a level's start, an in-game item); never below zero.
		/// </summary>
		public void OnUseItem(int itemIdx)
		{
			ItemUserDataSpec spec = GetItemUserDatatSpecByIDX(itemIdx);
			if (spec.item_cnt > 0)
			{
				spec.SetCount(spec.item_cnt - 1);
			}
		}

		/// <summary>
		/// A jewel purchase in the item shop: a set of 3 in-game items, or 1 booster. The caller
		/// reports the earned event.
		/// </summary>
		public void OnBuyItemSet(int itemIdx)
		{
			OnGetItem(itemIdx, ItemDefinition.GetGroupIDByItemIDX(itemIdx) == ItemDefinition.ITEM_GROUP_INGAME_ITEM ? 3 : 1);
		}

		public void AddUnlimitedLifeCount(int seconds)
		{
			BasicUserData basicUserData = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData;
			basicUserData.AddUnlimitedLife(seconds);
			GetItemUserDatatSpecByIDX(ItemDefinition.ITEM_IDX_UNLIMITED_LIFE).SetCount(basicUserData.life_time);
			SingletonForGameObject<LifeManager>.Instance.CheckUnlimitedLife();
		}

		public IngameItemUserParamSpec[] GetIngameItemSpecArray(bool onlyChanged_)
		{
			var list = new List<IngameItemUserParamSpec>();
			foreach (ItemUserDataSpec spec in GetSpecs(ItemDefinition.ITEM_GROUP_INGAME_ITEM, onlyChanged_))
			{
				list.Add(new IngameItemUserParamSpec { item_id = spec.item_idx, cnt = spec.item_cnt });
			}
			return list.ToArray();
		}

		public BoosterUserParamSpec[] GetBoosterSpecArray(bool onlyChanged_)
		{
			var list = new List<BoosterUserParamSpec>();
			foreach (ItemUserDataSpec spec in GetSpecs(ItemDefinition.ITEM_GROUP_BOOSTER_ITEM, onlyChanged_))
			{
				list.Add(new BoosterUserParamSpec { booster_id = spec.item_idx, cnt = spec.item_cnt });
			}
			return list.ToArray();
		}

		/// <summary>
		/// The counts the server answered; either array may be null.
		/// </summary>
		public void SaveServerItemCount(IngameItemUserParamSpec[] items, BoosterUserParamSpec[] boosters)
		{
			if (items != null)
			{
				foreach (IngameItemUserParamSpec item in items)
				{
					SetServerDataPoint(item.item_id, item.cnt);
				}
			}
			if (boosters != null)
			{
				foreach (BoosterUserParamSpec booster in boosters)
				{
					SetServerDataPoint(booster.booster_id, booster.cnt);
				}
			}
		}

		private void SetServerDataPoint(int itemIdx_, int cnt_)
		{
			ItemUserDataSpec spec = GetItemUserDatatSpecByIDX(itemIdx_);
			if (spec != null)
			{
				spec.SetServerDataPoint(cnt_);
			}
		}

		private List<ItemUserDataSpec> GetSpecs(int groupID_, bool onlyChanged_)
		{
			return _specList.FindAll(spec => ItemDefinition.GetGroupIDByItemIDX(spec.item_idx) == groupID_ && (!onlyChanged_ || spec.isChanged));
		}
	}
}
