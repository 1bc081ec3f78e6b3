/*
 * Reports a cut-scene's end to Facebook's app events, with its id, whether it was skipped, the
 * trailer stage and the highest playable level, and writes the same event as one log line; nothing
 * is sent before the Facebook SDK is initialized.
 */
using UnityEngine;
using Facebook.Unity;

namespace DorteRia
{
	/// <summary>
	/// A cut-scene ends, watched to the end or skipped.
	/// </summary>
	public class CutsceneEndAppEvent : AppEventBase
	{
		string APPEVENT_NAME = "CUTSCENE_END";

		public CutsceneEndAppEvent()
		{
		}

		public void makeAndFlushEvent(int id_, bool isSkip_)
		{
			if (FB.IsInitialized == false)
				return;

			_params["CUTSCENE_ID"] = id_;
			_params["IS_SKIPPED"] = isSkip_ ? "YES" : "NO";
			_params["TRAILER_STAGE_NUMBER"] = AppEventUtil.GetTrailerStageNum();
			_params["PLAYER_LEVEL_HIGHEST_PLAYABLE"] = AppEventUtil.GetHighestPlayableLevel();

			FB.LogAppEvent(APPEVENT_NAME, 1, _params);

			AppEventBase.SendAppEventToJandi(APPEVENT_NAME, 1, _params);
		}
	}

}
