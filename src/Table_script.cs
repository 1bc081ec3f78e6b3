/*
 * Script lines keyed by id, each tagged with a range whose hundreds part names its episode.
 * Reflection indexes the list by id, and GetAllScriptByEpisode scans the list in order to collect
 * one episode's lines.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DorteRia
{
[Serializable]
public class Table_scriptRow
{
	public int id;
	public int range;
	public string actor;
	public string action;
	public string name;
	public string script_en;
}

[Serializable]
public class Table_script : Table_Base
{
	public List<Table_scriptRow> listscriptRow;
	public Dictionary<int, Table_scriptRow> dicscriptRow;

	public Table_script()
	{
	}
	// Reflection
	public void Reflection()
	{
		dicscriptRow = new Dictionary<int, Table_scriptRow>();
		for (int i = 0; i < listscriptRow.Count; ++i)
		{
			Table_scriptRow row = listscriptRow[i];
			if (dicscriptRow.ContainsKey(row.id) == true)
			{
				Debug.LogError("[scriptRow] class have same id = " + row.id);
				throw new Exception("[scriptRow] class have same id = " + row.id);
			}
			dicscriptRow[row.id] = row;
		}
	}

	public void SetReference()
	{}

	public List<Table_scriptRow> GetAllScriptByEpisode(int episodeID_)
	{
		int i;
		int count = listscriptRow.Count;
		int rangeToEpisode;

		List<Table_scriptRow> list = new List<Table_scriptRow>();
		for (i = 0; i < count; i++)
		{
			// Divides by 100 after converting to float, then truncates: range 305 becomes 3.05 and
			// maps to episode 3.
			rangeToEpisode = (int)(listscriptRow[i].range / 100f);
			if(rangeToEpisode < episodeID_)
			{
				continue;
			}
			else if(rangeToEpisode > episodeID_)
			{
				// Stops at the first row of a later episode, so all matching rows are found only
				// when the list is ordered by ascending range.
				break;
			}
			else
			{
				list.Add(listscriptRow[i]);
			}
		}

		return list;
	}
}

}
