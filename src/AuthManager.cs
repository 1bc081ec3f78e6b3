using UnityEngine;

namespace DorteRia
{
	/// <summary>
	/// Sign-in ids sent with verify, and the server uid stored into the profile.
	/// </summary>
	public class AuthManager : SingletonForGameObject<AuthManager>
	{
		/// <summary>
		/// The attribution SDK's install id; its stand-in gives none, so it stays empty.
		/// </summary>
		public string appsflyerID = string.Empty;

		public void setCAID(int uid)
		{
			SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.UpdateCAID(uid);
		}
	}
}
