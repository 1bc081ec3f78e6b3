/*
 * Logs one Facebook app event, count 1, carrying the device ID and the highest playable level,
 * then passes the same name and parameters to SendAppEventToJandi.
 */
using UnityEngine;
using Facebook.Unity;

namespace DorteRia
{
	/// <summary>
	/// Sent when the name input is shown.
	/// </summary>
	public class UserNameAskedAppEvent : AppEventBase
	{
		string APPEVENT_NAME = "USER_NAME_ASKED";

		public UserNameAskedAppEvent()
		{
		}

		public void makeAndFlushEvent()
		{
			// Without an initialized SDK, neither channel gets the event.
			if (FB.IsInitialized == false)
				return;

			_params["PLAYER_UID"] = AppEventUtil.deviceID;
			_params["PLAYER_LEVEL_HIGHEST_PLAYABLE"] = AppEventUtil.GetHighestPlayableLevel();

			FB.LogAppEvent(APPEVENT_NAME, 1, _params);

			AppEventBase.SendAppEventToJandi(APPEVENT_NAME, 1, _params);
		}
	}

}
