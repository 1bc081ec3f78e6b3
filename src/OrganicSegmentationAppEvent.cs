/*
 * Logs one event whose IS_ORGANIC parameter is the acquisition type string from AppsflyerManager,
 * with value 1, to FB.LogAppEvent and SendAppEventToJandi; nothing is sent before the Facebook SDK
 * is initialized.
 */
using UnityEngine;
using Facebook.Unity;

namespace DorteRia
{
	public class OrganicSegmentationAppEvent : AppEventBase
	{
		string APPEVENT_NAME = "ORGANIC_SEGMENTATION";

		public OrganicSegmentationAppEvent()
		{
		}

		public void makeAndFlushEvent()
		{
			if (FB.IsInitialized == false)
				return;

			_params["IS_ORGANIC"] = SingletonForGameObject<AppsflyerManager>.Instance.GetUserAquisitionTypeString();

			FB.LogAppEvent(APPEVENT_NAME, 1, _params);

			AppEventBase.SendAppEventToJandi(APPEVENT_NAME, 1, _params);

		}

	}

}
