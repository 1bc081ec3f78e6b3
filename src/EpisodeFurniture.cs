/*
 * Keeps one episode's furniture rows in the order they are added and looks up icon type and price
 * by furnitureID, using the first row that matches.
 */
using System.Collections.Generic;

namespace DorteRia
{
	/// <summary>
	/// The furniture rows of one episode, by furnitureID (row id % 100).
	/// </summary>
	public class EpisodeFurniture
	{
		public List<Table_furnitureRow> furnitureRowList = new List<Table_furnitureRow>();

		public void ParseRowData(Table_furnitureRow row)
		{
			furnitureRowList.Add(row);
		}

		public SelectIconType GetFurnitureIconType(int furnitureID)
		{
			Table_furnitureRow row = GetRow(furnitureID);
			return row == null ? SelectIconType.NONE : (SelectIconType)row.type;
		}

		public int GetFurniturePrice(int furnitureID)
		{
			Table_furnitureRow row = GetRow(furnitureID);
			return row == null ? 0 : (int)row.price;
		}

		/// <summary>
		/// List.Find scans the rows in order and returns null when none matches, which the getters
		/// turn into SelectIconType.NONE or a price of 0.
		/// </summary>
		private Table_furnitureRow GetRow(int furnitureID_)
		{
			return furnitureRowList.Find(row => row.furnitureID == furnitureID_);
		}
	}
}
