/*
 * Measures load time as whole seconds since the app started, read when this runs, and reports it
 * with the device id and the new-member flag.
 */
using UnityEngine;
using Facebook.Unity;

namespace DorteRia
{
	/// <summary>
	/// Seconds from the process start until the first screen is ready.
	/// </summary>
	public class InitialLoadingTimeAppEvent : AppEventBase
	{
		string APPEVENT_NAME = "INITIAL_LOADING_TIME";

		public InitialLoadingTimeAppEvent()
		{
		}

		public void makeAndFlushEvent()
		{
			if (FB.IsInitialized == false)
				return;

			int loadingSeconds = (int)Time.realtimeSinceStartup;

			_params["PLAYER_UID"] = AppEventUtil.deviceID;
			_params["INITIAL_LOADING_TIME"] = loadingSeconds;
			_params["IS_NEW_MEMBER"] = GameConfig.IS_NEWMEMBER ? "YES" : "NO";

			// The seconds are also the summed value, so a load of 4.8 seconds counts as 4.
			FB.LogAppEvent(APPEVENT_NAME, loadingSeconds, _params);

			AppEventBase.SendAppEventToJandi(APPEVENT_NAME, loadingSeconds, _params);
		}
	}

}
