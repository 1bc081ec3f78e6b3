using UnityEngine;

namespace DorteRia
{
	/// <summary>
	/// One clear condition of a level: "type,count" (a part of PacketGameInfo.clear_condition split
	/// on '-'). Types 1-6 are the six block colours; currentcount is what is left to collect.
	/// </summary>
	public class CollectData
	{
		public int targetcount;
		public int currentcount;

		private int _type;

		public void ParseData(string s)
		{
			string[] parts = s.Split(',');
			_type = int.Parse(parts[0]);
			targetcount = int.Parse(parts[1]);
			currentcount = targetcount;
		}

		/// <summary>
		/// The sprite "collect_target_{type}" from Resources.
		/// </summary>
		public Sprite GetTargetIcon()
		{
			return Resources.Load<Sprite>(Utility.UseStringBuilder("collect_target_{0}", _type));
		}
	}
}
