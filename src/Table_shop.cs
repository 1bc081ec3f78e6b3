/*
 * Shop products with jewel amount, sale and price, plus the aos and ios ids of string-table rows
 * that hold the displayed cash price. Reflection indexes the rows by id. SetReference then
 * resolves each price id to its string-table row through TableManager, and GetPriceCash reads the
 * localized text from the resolved row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DorteRia
{
[Serializable]
public class Table_shopRow
{
	/// <summary>
	/// Product ids 1001 through 1012, i.e. 1000 plus the product number, so PRODUCT_7 is 1007.
	/// </summary>
	public const int PRODUCT_1 = 1001;
	public const int PRODUCT_2 = 1002;
	public const int PRODUCT_3 = 1003;
	public const int PRODUCT_4 = 1004;
	public const int PRODUCT_5 = 1005;
	public const int PRODUCT_6 = 1006;
	public const int PRODUCT_7 = 1007;
	public const int PRODUCT_8 = 1008;
	public const int PRODUCT_9 = 1009;
	public const int PRODUCT_10 = 1010;
	public const int PRODUCT_11 = 1011;
	public const int PRODUCT_12 = 1012;
	public int id;
	public int price_cash_aos;
	public Table_stringtableRow price_cash_aos_ref;
	public int price_cash_ios;
	public Table_stringtableRow price_cash_ios_ref;
	public int jewel;
	public float sale;
	public float price;

	public string GetPriceCash()
	{
		// Reads price_cash_aos_ref, so SetReference must have run first.
		return price_cash_aos_ref.GetLocalString();
	}
}

[Serializable]
public class Table_shop : Table_Base
{
	public List<Table_shopRow> listshopRow;
	public Dictionary<int, Table_shopRow> dicshopRow;

	public Table_shop()
	{
	}
	// Reflection
	public void Reflection()
	{
		dicshopRow = new Dictionary<int, Table_shopRow>();
		for (int i = 0; i < listshopRow.Count; ++i)
		{
			Table_shopRow row = listshopRow[i];
			if (dicshopRow.ContainsKey(row.id) == true)
			{
				Debug.LogError("[shopRow] class have same id = " + row.id);
				throw new Exception("[shopRow] class have same id = " + row.id);
			}
			dicshopRow[row.id] = row;
		}
	}

	public void SetReference()
	{
		for (int i = 0; i < listshopRow.Count; ++i)
		{
			Table_shopRow row = listshopRow[i];
			// Run this once the TableManager can serve string-table rows, since both price ids are
			// looked up through it.
			row.price_cash_aos_ref = DorteRia.SingletonForGameObject<DorteRia.TableManager>.Instance.GetstringtableRow(row.price_cash_aos);
			row.price_cash_ios_ref = DorteRia.SingletonForGameObject<DorteRia.TableManager>.Instance.GetstringtableRow(row.price_cash_ios);
		}
	}
}

}
