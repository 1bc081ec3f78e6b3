/*
 * Request and response shapes for the shop's server calls, marked Serializable so Unity's JSON
 * serializer sees their public fields. Each kind of call (list, jewels, life, moves, items,
 * boosters) has a Req and a Res. Every Res carries error and data_ver.
 */
using System;

namespace DorteRia
{
	/// <summary>
	/// Has no fields, so it serializes as an empty object.
	/// </summary>
	[Serializable]
	public struct ShopInfoReq
	{
	}

	[Serializable]
	public struct ShopInfoResData
	{
		public int id;
		public int price_tier;
		public string name;
		public float price;
		public string product_id;
		public float price_ori;
		public int jewel;
	}

	[Serializable]
	public struct ShopInfoRes
	{
		public int error;
		public string message;
		/// <summary>
		/// One entry per shop product, with its store product id, current and original price, and
		/// jewel count.
		/// </summary>
		public ShopInfoResData[] list;
		public SpecVersionParamData[] data_ver;
	}

	/// <summary>
	/// A store purchase of jewels: id is the jewel shop product, signature and purchase the
	/// store's receipt.
	/// </summary>
	[Serializable]
	public struct ShopJewelReq
	{
		public int uid;
		public int id;
		public string signature;
		public string purchase;
		/// <summary>
		/// Besides the receipt, the request carries the client's jewel, coin, level, item and
		/// booster values.
		/// </summary>
		public int jewel;
		public int coin;
		public int level;
		public IngameItemUserParamSpec[] item;
		public BoosterUserParamSpec[] booster;
	}

	[Serializable]
	public struct ShopJewelRes
	{
		public int error;
		public int id;
		public UserResData user;
		public IngameItemUserParamSpec[] item;
		public BoosterUserParamSpec[] booster;
		public SpecVersionParamData[] data_ver;
	}

	[Serializable]
	public struct ShopLifeReq
	{
		public int idx;
		public int jewel;
		public int uid;
	}

	[Serializable]
	public struct ShopLifeRes
	{
		public int error;
		public SpecVersionParamData[] data_ver;
	}

	[Serializable]
	public struct ShopMoveReq
	{
		public int jewel;
		public int uid;
	}

	[Serializable]
	public struct ShopMoveRes
	{
		public int error;
		public SpecVersionParamData[] data_ver;
	}

	/// <summary>
	/// cnt is the count the client holds after the purchase.
	/// </summary>
	[Serializable]
	public struct ShopItemReq
	{
		public int uid;
		public int item_id;
		public int cnt;
		public int jewel;
	}

	[Serializable]
	public struct ShopItemRes
	{
		public int error;
		public IngameItemUserParamSpec item;
		public SpecVersionParamData[] data_ver;
	}

	[Serializable]
	public struct ShopBoosterReq
	{
		public int uid;
		public int booster_id;
		/// <summary>
		/// Same shape as ShopItemReq, with a booster id in place of the item id. Its response
		/// returns a single booster entry.
		/// </summary>
		public int cnt;
		public int jewel;
	}

	[Serializable]
	public struct ShopBoosterRes
	{
		public int error;
		public BoosterUserParamSpec booster;
		public SpecVersionParamData[] data_ver;
	}
}
