/*
 * Logs one Facebook app event, count 1, with the entered name, the device ID and the highest
 * playable level, then hands the same parameters to SendAppEventToJandi.
 */
using UnityEngine;
using Facebook.Unity;

namespace DorteRia
{
	/// <summary>
	/// Sent with the name the player entered.
	/// </summary>
	public class UserNameInputAppEvent : AppEventBase
	{
		string APPEVENT_NAME = "USER_NAME_INPUT";

		public UserNameInputAppEvent()
		{
		}

		public void makeAndFlushEvent(string name_)
		{
			if (FB.IsInitialized == false)
				return;

			_params["PLAYER_UID"] = AppEventUtil.deviceID;
			// name_ goes out as given; a null or empty name is not filtered here.
			_params["USER_NAME"] = name_;
			_params["PLAYER_LEVEL_HIGHEST_PLAYABLE"] = AppEventUtil.GetHighestPlayableLevel();

			FB.LogAppEvent(APPEVENT_NAME, 1, _params);

			AppEventBase.SendAppEventToJandi(APPEVENT_NAME, 1, _params);
		}
	}

}
