/*
 * Logs an item gain with the item index, the remaining eraser and scissors counts and progress
 * values; HOW_MANY_ITEMS is sent both as a parameter and as the value Facebook sums.
 */
using UnityEngine;
using Facebook.Unity;

namespace DorteRia
{
	/// <summary>
	/// Items earned and how; the caller sets HOW_MANY_ITEMS and EARNED_BY first.
	/// </summary>
	public class IngameItemEarnedAppEvent : AppEventBase
	{
		string APPEVENT_NAME = "INGAME_ITEM_EARNED";

		/// <summary>
		/// These fields keep their values on the instance, so a reused instance sends the last
		/// amount and source unless the caller sets them again; never set, they send 1 and an empty
		/// string.
		/// </summary>
		public int HOW_MANY_ITEMS = 1;
		public string EARNED_BY = string.Empty;

		public IngameItemEarnedAppEvent()
		{
		}

		public void makeAndFlushEvent(int itemIdx_)
		{
			if (FB.IsInitialized == false)
				return;

			_params["ITEM_ID"] = itemIdx_;
			_params["HOW_MANY_ITEMS"] = HOW_MANY_ITEMS;
			_params["EARNED_BY"] = EARNED_BY;
			_params["PLAYER_ITEM_REMAINS_ERASER"] = AppEventUtil.GetItemErasePossNum();
			_params["PLAYER_ITEM_REMAINS_SCISSORS"] = AppEventUtil.GetItemScissorsPossNum();
			_params["PLAYER_DAYS_SINCE_INSTALL"] = AppEventUtil.GetDaysSinceInstall();
			_params["PLAYER_LEVEL_HIGHEST_PLAYABLE"] = AppEventUtil.GetHighestPlayableLevel();
			_params["PLAYER_RANGE_50_HIGHEST_PLAYABLE"] = AppEventUtil.GetHighestPlayableLevel50Range();

			FB.LogAppEvent(APPEVENT_NAME, HOW_MANY_ITEMS, _params);

			AppEventBase.SendAppEventToJandi(APPEVENT_NAME, HOW_MANY_ITEMS, _params);
		}
	}

}
