/*
 * Reports a skipped cut-scene to Facebook's app events, with its id, the trailer stage and the
 * highest playable level, and writes the same event as one log line; nothing is sent before the
 * SDK is initialized.
 */
using UnityEngine;
using Facebook.Unity;

namespace DorteRia
{
	/// <summary>
	/// A cut-scene is skipped.
	/// </summary>
	public class CutsceneSkippedAppEvent : AppEventBase
	{
		string APPEVENT_NAME = "CUTSCENE_SKIPPED";

		public CutsceneSkippedAppEvent()
		{
		}

		public void makeAndFlushEvent(int id_)
		{
			if (FB.IsInitialized == false)
				return;

			_params["CUTSCENE_ID"] = id_;
			_params["TRAILER_STAGE_NUMBER"] = AppEventUtil.GetTrailerStageNum();
			_params["PLAYER_LEVEL_HIGHEST_PLAYABLE"] = AppEventUtil.GetHighestPlayableLevel();

			FB.LogAppEvent(APPEVENT_NAME, 1, _params);

			AppEventBase.SendAppEventToJandi(APPEVENT_NAME, 1, _params);
		}
	}

}
