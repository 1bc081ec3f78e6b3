/*
 * Splits one episode's script rows from TableManager into an opening list, a closing list, a title
 * and per-furniture lists, using range % 100 as the category. ScriptInfo copies one table row into
 * flat fields. ScriptSpecData creates and caches one EpisodeScript per episode.
 */
using System.Collections.Generic;

namespace DorteRia
{
	public class EpisodeScript
	{
		private int _episodeID;

		public List<ScriptInfo> startScriptList;

		public List<ScriptInfo> endScriptList;

		private Dictionary<int, List<ScriptInfo>> _furnitureScriptDic = new Dictionary<int, List<ScriptInfo>>();

		public string episodeTitle = string.Empty;

		public void ParseData(int episodeID_)
		{
			List<Table_scriptRow> dataList = SingletonForGameObject<TableManager>.Instance.Getscript().GetAllScriptByEpisode(episodeID_);

			// The start and end lists are recreated on each call; the furniture dictionary is not
			// cleared.
			startScriptList = new List<ScriptInfo>();
			endScriptList = new List<ScriptInfo>();
			_episodeID = episodeID_;

			int len = dataList.Count;
			for (int i = 0; i < len; ++i)
			{
				ScriptInfo scriptItem = new ScriptInfo();
				scriptItem.ParseAllScript(dataList[i]);

				// The category is the last two digits of range: 0 opens the episode, 99 closes it,
				// and any other value is a furniture type, so range 1203 gives type 3.
				int scriptType = dataList[i].range % 100;

				switch (scriptType)
				{
					case 0:
						// A start row whose id is a multiple of 100 is the episode's title, not a line.
						if (scriptItem.id % 100 != 0)
						{
							startScriptList.Add(scriptItem);
						}
						else
						{
							episodeTitle = scriptItem.script;
						}
						break;
					case 99:
						endScriptList.Add(scriptItem);
						break;
					default:
						// Lists are created the first time a furniture type is seen.
						if (!_furnitureScriptDic.ContainsKey(scriptType))
						{
							_furnitureScriptDic[scriptType] = new List<ScriptInfo>();
						}

						_furnitureScriptDic[scriptType].Add(scriptItem);
						break;
				}
			}
		}

		public List<ScriptInfo> GetFurnitureScript(int furnitureType_)
		{
			// Indexes directly, so a furniture type with no rows throws KeyNotFoundException.
			return _furnitureScriptDic[furnitureType_];
		}
	}

	public class ScriptInfo
	{
		public int id;
		public int scripttype;
		public string resource_name;
		public string action;
		public string name;
		public string script;

		public void ParseAllScript(Table_scriptRow row)
		{
			id = row.id;
			// Same last-two-digits rule as EpisodeScript, so this matches the category the row was
			// filed under.
			scripttype = row.range % 100;
			resource_name = row.actor;
			action = row.action;
			name = row.name;
			// Table text holds literal backslash-n pairs, which become real line breaks here.
			script = row.script_en.Replace("\\n", "\n");
		}
	}
}
