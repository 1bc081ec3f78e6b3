/*
 * Logs one use of an item with the level in play, the remaining eraser and scissors counts, the
 * jewel credit and progress values, counting 1 per call in Facebook App Events and in the
 * AppEventBase sender.
 */
using UnityEngine;
using Facebook.Unity;

namespace DorteRia
{
	/// <summary>
	/// One use of an in-game item (11, 12) or of bought moves (41).
	/// </summary>
	public class IngameItemUsedAppEvent : AppEventBase
	{
		string APPEVENT_NAME = "INGAME_ITEM_USED";

		public IngameItemUsedAppEvent()
		{
		}

		public void makeAndFlushEvent(int itemIdx_)
		{
			if (FB.IsInitialized == false)
				return;

			BasicUserData userData = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData;
			_params["ITEM_ID"] = itemIdx_;
			_params["LEVEL_NUMBER"] = SingletonForGameObject<GameState>.Instance.CurrentLevel;
			_params["PLAYER_ITEM_REMAINS_ERASER"] = AppEventUtil.GetItemErasePossNum();
			_params["PLAYER_ITEM_REMAINS_SCISSORS"] = AppEventUtil.GetItemScissorsPossNum();
			// Credit is read at call time, so it is the balance before the use only if this runs
			// before any jewels are taken; with creditAddFactor 0 and creditMulFactor 1 it equals
			// the jewel count.
			_params["PLAYER_JEWEL_BALANCE_BEFORE_EVENT"] = userData.credit;
			_params["PLAYER_DAYS_SINCE_INSTALL"] = AppEventUtil.GetDaysSinceInstall();
			_params["PLAYER_LEVEL_HIGHEST_PLAYABLE"] = AppEventUtil.GetHighestPlayableLevel();
			_params["PLAYER_RANGE_50_HIGHEST_PLAYABLE"] = AppEventUtil.GetHighestPlayableLevel50Range();

			FB.LogAppEvent(APPEVENT_NAME, 1, _params);

			AppEventBase.SendAppEventToJandi(APPEVENT_NAME, 1, _params);
		}
	}

}
