using UnityEngine;
using Facebook.Unity;

namespace DorteRia
{
	/// <summary>
	/// The player's first tap of the session and what was tapped.
	/// </summary>
	public class InitUserInputAppEvent : AppEventBase
	{
		string APPEVENT_NAME = "INIT_USER_INPUT";

		public InitUserInputAppEvent()
		{
		}

		public void makeAndFlushEvent(string objectName_)
		{
			if (FB.IsInitialized == false)
				return;

			_params["PLAYER_UID"] = AppEventUtil.deviceID;
			_params["OBJECT_NAME"] = objectName_;
			_params["SESSION_TIME_SO_FAR"] = (int)Time.realtimeSinceStartup;

			FB.LogAppEvent(APPEVENT_NAME, 1, _params);

			AppEventBase.SendAppEventToJandi(APPEVENT_NAME, 1, _params);
		}
	}

}
