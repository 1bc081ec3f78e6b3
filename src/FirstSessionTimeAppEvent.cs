/*
 * Reports elapsed first-session time in fixed 5-second steps. Each call sends 5 × multiplyer as
 * both a parameter and the event value, then advances multiplyer, so calls starting from 0 report
 * 0, 5, 10 and so on. An uninitialized SDK returns before the increment, so the count does not
 * advance.
 */
using UnityEngine;
using Facebook.Unity;

namespace DorteRia
{
	public class FirstSessionTimeAppEvent : AppEventBase
	{
		string APPEVENT_NAME = "FIRST_SESSION_TIME";

		const int EVERY_CERTAIN_SECONDS = 5;

		public int multiplyer;

		public FirstSessionTimeAppEvent()
		{
		}

		public void makeAndFlushEvent()
		{
			if (FB.IsInitialized == false)
				return;

			_params["PLAYER_UID"] = AppEventUtil.deviceID;
			_params["SESSION_TIME_SO_FAR"] = EVERY_CERTAIN_SECONDS * multiplyer;

			FB.LogAppEvent(APPEVENT_NAME, EVERY_CERTAIN_SECONDS * multiplyer, _params);

			AppEventBase.SendAppEventToJandi(APPEVENT_NAME, EVERY_CERTAIN_SECONDS * multiplyer, _params);
			this.multiplyer++;
		}
	}

}
