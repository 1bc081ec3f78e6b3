/*
 * Reports jewels spent on the item whose index is passed, with the amount and prior balance the
 * caller set, plus payment totals and progress values, to Facebook App Events and the AppEventBase
 * sender.
 */
using UnityEngine;
using Facebook.Unity;

namespace DorteRia
{
	/// <summary>
	/// Jewels spent on an item; the caller sets the two public fields first.
	/// </summary>
	public class JewelSpentAppEvent : AppEventBase
	{
		string APPEVENT_NAME = "JEWEL_SPENT";

		public int HOW_MANY_JEWELS = 0;
		/// <summary>
		/// Nothing here fills these in; never set, both send 0, and a reused instance sends the
		/// last values set.
		/// </summary>
		public int PLAYER_JEWEL_BALANCE_BEFORE_EVENT = 0;

		public JewelSpentAppEvent()
		{
		}

		public void makeAndFlushEvent(int itemIdx_)
		{
			if (FB.IsInitialized == false)
				return;

			BasicUserData userData = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData;
			_params["SPENT_ON_ITEM_ID"] = itemIdx_;
			_params["HOW_MANY_JEWELS"] = HOW_MANY_JEWELS;
			_params["PLAYER_JEWEL_BALANCE_BEFORE_EVENT"] = PLAYER_JEWEL_BALANCE_BEFORE_EVENT;
			_params["PLAYER_TOTAL_SPENT_IN_DOLLAR"] = userData.pay_total;
			_params["DID_PLAYER_EVER_PAY"] = userData.pay_cnt > 0 ? "YES" : "NO";
			_params["PLAYER_DAYS_SINCE_INSTALL"] = AppEventUtil.GetDaysSinceInstall();
			_params["PLAYER_LEVEL_HIGHEST_PLAYABLE"] = AppEventUtil.GetHighestPlayableLevel();
			_params["PLAYER_RANGE_50_HIGHEST_PLAYABLE"] = AppEventUtil.GetHighestPlayableLevel50Range();

			// The jewel amount is the summed value, so the totals give jewels spent, not the
			// number of purchases.
			FB.LogAppEvent(APPEVENT_NAME, HOW_MANY_JEWELS, _params);

			AppEventBase.SendAppEventToJandi(APPEVENT_NAME, HOW_MANY_JEWELS, _params);
		}
	}

}
