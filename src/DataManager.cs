using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace DorteRia
{
	/// <summary>
	/// Holds the parsed specs and the player's data, and the levels shipped in
	/// StreamingAssets/leveldata/levels.json (the map tool's records, {"game":[PacketGameInfo...]}).
	/// </summary>
	public class DataManager : SingletonForGameObject<DataManager>
	{
		private SpecData _specData;
		private UserData _userData;
		private bool _isParsed;
		private Dictionary<int, PacketGameInfo> _levelDic;

		protected override void DorteRiaAwake()
		{
			base.DorteRiaAwake();
			DontDestroyOnLoad(gameObject);
		}

		/// <summary>
		/// After TableManager.LoadAllData. Option specs first (the profile reads the initial coins
		/// and jewels), then the user data (script specs read its episode), then the other specs;
		/// lives last.
		/// </summary>
		public void ParseAll()
		{
			_specData = new SpecData();
			_specData.ParseOptionSpecData();
			_userData = new UserData();
			_userData.ParseData();
			_specData.ParseData();
			SingletonForGameObject<LifeManager>.Instance.Initialize();
			_isParsed = true;
		}

		public SpecData GetSpecData()
		{
			return _specData;
		}

		public UserData GetUserData()
		{
			return _userData;
		}

		private void Update()
		{
			if (_isParsed)
			{
				_userData.Update(Time.deltaTime);
			}
		}

		/// <summary>
		/// The record of one level as the map tool answers it (result "true", one game entry), or
		/// null for a level the file lacks.
		/// </summary>
		public ResPacketLevelData LoadLevelData(int gid)
		{
			if (_levelDic == null)
			{
				_levelDic = new Dictionary<int, PacketGameInfo>();
				string path = Path.Combine(Application.streamingAssetsPath, "leveldata", "levels.json");
				if (File.Exists(path))
				{
					foreach (PacketGameInfo info in JsonUtility.FromJson<ResPacketLevelData>(File.ReadAllText(path)).game)
					{
						_levelDic[info.gid] = info;
					}
				}
			}

			PacketGameInfo level;
			if (!_levelDic.TryGetValue(gid, out level))
			{
				return null;
			}
			var res = new ResPacketLevelData();
			res.result = "true";
			res.game = new List<PacketGameInfo> { level };
			return res;
		}
	}
}
