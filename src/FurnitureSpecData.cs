/*
 * Groups furniture table rows into one EpisodeFurniture per episode, keyed by episode number, and
 * answers lookups by episode. ParseData reads max_episode from DataManager's option spec data, so
 * that data must be parsed first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DorteRia
{
    public class FurnitureSpecData
    {
        private Dictionary<int, EpisodeFurniture> _episodeDic = new Dictionary<int, EpisodeFurniture>();
        public FurnitureSpecData()
        {
        }

        public void ParseData()
        {
            int maxEpisode = SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.max_episode;
            int i;
            // Creates keys 1 to max_episode + 1; with max_episode 10 that is keys 1 to 11.
            for (i = 0; i < maxEpisode + 1; ++i)
            {
                _episodeDic[i + 1] = new EpisodeFurniture();
            }

            List<Table_furnitureRow> dataList = SingletonForGameObject<TableManager>.Instance.Getfurniture().listfurnitureRow;
            int dataCount = dataList.Count;
            for (i = 0; i < dataCount; ++i)
            {
                Table_furnitureRow item = dataList[i];
                // SetFurnitureID runs on each row it reaches, before the range check.
                item.SetFurnitureID();
                // Stops at the first row past max_episode, so rows must be ordered by episode for
                // every in-range row to be read.
                if (item.episode > maxEpisode)
                {
                    break;
                }
                _episodeDic[item.episode].ParseRowData(item);
            }
        }

        public EpisodeFurniture GetEpisodeFurniture(int episodeID_)
        {
            // Indexes directly, so an episode without an entry throws KeyNotFoundException.
            return _episodeDic[episodeID_];
        }
        
        public bool CheckPaintType(int episodeID_, int furnitureID_)
        {
            return _episodeDic[episodeID_].GetFurnitureIconType(furnitureID_) == SelectIconType.PAINT;
        }
    }
}
