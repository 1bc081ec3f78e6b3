/*
 * Caches parsed EpisodeScript objects by episode id. ParseData parses the player's current
 * episode, read from DataManager's user data, right away. GetEpisodeScript parses any other
 * episode on its first request and reuses that object afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DorteRia
{
    public class ScriptSpecData
    {
        private int _targetEpisode;
        private Dictionary<int, EpisodeScript> _scriptDic = new Dictionary<int, EpisodeScript>();

        public void ParseData()
        {
            _targetEpisode = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.episodeID;
            ParseEpisode(_targetEpisode);
        }

        private EpisodeScript ParseEpisode(int episodeID_)
        {
            // A cached episode is returned without parsing again.
            if (_scriptDic.ContainsKey(episodeID_))
            {
                return _scriptDic[episodeID_];
            }
            
            var newEpisode = new EpisodeScript();
            // Stored in the cache before parsing, so every later lookup returns this same
            // instance.
            _scriptDic[episodeID_] = newEpisode;
            newEpisode.ParseData(episodeID_);
            return newEpisode;
        }

        public EpisodeScript GetEpisodeScript(int episodeID_)
        {
            return ParseEpisode(episodeID_);
        }
    }
}
