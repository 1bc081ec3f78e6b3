/*
 * Plain serializable records for the config/version check and the daily reward exchange: each
 * struct holds only public fields, so a field-by-field serializer can read and write them.
 */
using System;
using UnityEngine;


namespace DorteRia
{
	[System.Serializable]
	public struct ConfigReq
	{
		public string device;
		public int version;
	}

	[System.Serializable]
	public struct ConfigResData
	{
		public int version;
		public int force_update;
		public string title;
		public string message;
		public string link;
	}
	
	[System.Serializable]
	public struct ConfigRes
	{
		public int error;
		public ConfigResData config;					// 버전 확인 응답
		public SpecVersionParamData[] data_ver;
	}

	[System.Serializable]
	public struct BoosterUserParamSpec
	{
		public int booster_id;
		public int cnt;
	}

	[System.Serializable]
	public struct DailyRewardSetRes
	{
		public int error;
		public int daily_reward;
	}
}
