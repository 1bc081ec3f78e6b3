/*
 * Logs which notification the player came back through. makeAndFlushEvent turns the numeric
 * notification id into a text label via GetNotificationType and sends it as the only parameter,
 * with value 1, to FB.LogAppEvent and SendAppEventToJandi, unless the Facebook SDK is not
 * initialized.
 */
using UnityEngine;
using Facebook.Unity;

namespace DorteRia
{
	public class NotificationFeedbackAppEvent : AppEventBase
	{
		string APPEVENT_NAME = "NOTIFICATION_FEEDBACK";

		public NotificationFeedbackAppEvent()
		{
		}

		public void makeAndFlushEvent(int notiID_)
		{
			if (FB.IsInitialized == false)
				return;

			BasicUserData userData = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData;

 			_params["NOTIFICATION_TYPE"] = GetNotificationType(notiID_);

			FB.LogAppEvent(APPEVENT_NAME, 1, _params);

			AppEventBase.SendAppEventToJandi(APPEVENT_NAME, 1, _params);
		}

		private string GetNotificationType(int notiID_)
		{
			switch(notiID_)
			{
			case (int)NotificationID.FullLife: //notiID 3는 하트를 모두 채웠을때의 푸쉬알림입니다.
				return "Full Heart";
			case (int)NotificationID.Daily24: //notiID 4~ 로컬푸쉬알림
				return "Daily 24";
			case (int)NotificationID.Daily48:
				return "Daily 48";
			case (int)NotificationID.Daily72:
				return "Daily 72";
			case (int)NotificationID.Daily96:
				return "Daily 96";
			case (int)NotificationID.Daily120:
				return "Daily 120";
			case (int)NotificationID.Daily144:
				return "Daily 144";
			case (int)NotificationID.Daily168:
				return "Daily 168";
			// Any id outside the listed NotificationID cases is reported as "None" rather than
			// failing.
			default:
				return "None";
			}
		}
	}

}
