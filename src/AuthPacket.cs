using System;

namespace DorteRia
{
	/// <summary>
	/// /auth/verify. Field names are the JSON keys (JsonUtility maps by name).
	/// </summary>
	[Serializable]
	public struct VerifyReq
	{
		public string device;
		public string verify_type;
		public string verify_id;
		public string facebook_id;
		public string device_id;
		public string ad_id;
		public string app_ver;
		public string af_id;
		public string tag;
	}

	[Serializable]
	public struct VerifyRes
	{
		public int error;
		public string access_token;
		public int uid;
		public int newmember;		// 1 the first time this device is seen
	}
}
