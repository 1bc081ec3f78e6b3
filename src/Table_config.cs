/*
 * Holds the integer configuration table: each row pairs an id with a value, and Reflection indexes
 * the serialized list into a dictionary keyed by id. SetReference does nothing here, as the rows
 * carry no references to other tables.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DorteRia
{
[Serializable]
public class Table_configRow
{
	/// <summary>
	/// Named constants numbered 1 through 21, one per configuration setting.
	/// </summary>
	public const int TARGET_FRAME = 1;
	public const int LOW_FRAME = 2;
	public const int MAX_LEVEL = 3;
	public const int MAX_EPISODE = 4;
	public const int MAX_FURNITURE = 5;
	public const int MAX_FUR_ICON = 6;
	public const int MAX_LIFE = 7;
	public const int LIFE_CHARGE_TIME = 8;
	public const int INITIAL_COIN = 9;
	public const int PRICE_FIVE_MOVES = 10;
	public const int REWARD_COIN_PER_EXTRA_MOVE = 11;
	public const int MAX_REWARD_MOVE = 12;
	public const int LEVEL_CLEAR_COIN_REWARD = 13;
	public const int PRICE_INGAME_SINGLE_HAMMER = 14;
	public const int PRICE_INGAME_DOUBLE_HAMMER = 15;
	public const int PRICE_BOOSTER_FIREBOMB = 16;
	public const int PRICE_BOOSTER_TV = 17;
	public const int PRICE_BOOSTER_PLANE = 18;
	public const int PRICE_FULL_LIFE = 19;
	public const int INITIAL_JEWEL = 20;
	public const int INITIAL_UNLIMITED_LIFE_MINUTES = 21;
	public int id;
	public int value;
}

[Serializable]
public class Table_config : Table_Base
{
	public List<Table_configRow> listconfigRow;
	public Dictionary<int, Table_configRow> dicconfigRow;

	public Table_config()
	{
	}
	// Reflection
	public void Reflection()
	{
		// The dictionary is rebuilt from scratch on each call, so the list must be filled before
		// calling. A duplicate id logs an error and throws, leaving the dictionary holding only
		// the rows before the duplicate.
		dicconfigRow = new Dictionary<int, Table_configRow>();
		for (int i = 0; i < listconfigRow.Count; ++i)
		{
			Table_configRow row = listconfigRow[i];
			if (dicconfigRow.ContainsKey(row.id) == true)
			{
				Debug.LogError("[configRow] class have same id = " + row.id);
				throw new Exception("[configRow] class have same id = " + row.id);
			}
			dicconfigRow[row.id] = row;
		}
	}

	public void SetReference()
	{}
}

}
