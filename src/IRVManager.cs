using UnityEngine;

namespace DorteRia
{
	/// <summary>
	/// Keeps a reachability verifier pointed at the game server and reports its status.
	/// </summary>
	public class IRVManager : SingletonForGameObject<IRVManager>
	{
		private InternetReachabilityVerifier _verifier;

		public InternetReachabilityVerifier.Status currentNetStatus
		{
			get { return _verifier.status; }
		}

		protected override void DorteRiaAwake()
		{
			// Lives across scenes so the status is not reset to a pending check by a scene change.
			DontDestroyOnLoad(gameObject);
			_verifier = gameObject.AddComponent<InternetReachabilityVerifier>();
			_verifier.customMethodURL = GameConfig.SERVER_URL;
		}
	}
}
