/*
 * Furniture table rows with episode, order and price, indexed by id like the other tables:
 * Reflection fills dicfurnitureRow from the list and throws on a repeated id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DorteRia
{
[Serializable]
public class Table_furnitureRow
{
	public int id;
	public int episode;
	public string name;
	public int type;
	public int order;
	public float price;
	public int furnitureID;


	public void SetFurnitureID()
	{
		// Keeps the last two decimal digits of id, e.g. id 305 gives furnitureID 5 and 1212 gives
		// 12.
		this.furnitureID = this.id % 100;
	}

}

[Serializable]
public class Table_furniture : Table_Base
{
	public List<Table_furnitureRow> listfurnitureRow;
	public Dictionary<int, Table_furnitureRow> dicfurnitureRow;

	public Table_furniture()
	{
	}
	// Reflection
	public void Reflection()
	{
		dicfurnitureRow = new Dictionary<int, Table_furnitureRow>();
		for (int i = 0; i < listfurnitureRow.Count; ++i)
		{
			Table_furnitureRow row = listfurnitureRow[i];
			if (dicfurnitureRow.ContainsKey(row.id) == true)
			{
				Debug.LogError("[furnitureRow] class have same id = " + row.id);
				throw new Exception("[furnitureRow] class have same id = " + row.id);
			}
			dicfurnitureRow[row.id] = row;
		}
	}

	public void SetReference()
	{}
}

}
