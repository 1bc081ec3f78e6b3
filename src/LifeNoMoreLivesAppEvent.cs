/*
 * Reports running out of lives to the Facebook SDK and, with the same parameters, through
 * SendAppEventToJandi. While FB is not initialized nothing is read or sent.
 */
using UnityEngine;
using Facebook.Unity;

namespace DorteRia
{
	/// <summary>
	/// Sent when the last life is gone.
	/// </summary>
	public class LifeNoMoreLivesAppEvent : AppEventBase
	{
		string APPEVENT_NAME = "LIFE_NO_MORE_LIVES";

		public LifeNoMoreLivesAppEvent()
		{
		}

		public void makeAndFlushEvent()
		{
			if (FB.IsInitialized == false)
				return;

			BasicUserData userData = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData;
			_params["PLAYER_LIFE_REMAINS"] = SingletonForGameObject<LifeManager>.Instance.currentLife;
			_params["PLAYER_JEWEL_BALANCE_BEFORE_EVENT"] = userData.credit;
			_params["PLAYER_COIN_BALANCE_BEFORE_EVENT"] = userData.coin;
			// pay_total is passed on as stored, with no conversion in this class.
			_params["PLAYER_TOTAL_SPENT_IN_DOLLAR"] = userData.pay_total;
			// Derived from the pay count: a count of 0 gives NO, and any count above 0, such as 3,
			// gives YES.
			_params["DID_PLAYER_EVER_PAY"] = userData.pay_cnt > 0 ? "YES" : "NO";
			_params["PLAYER_DAYS_SINCE_INSTALL"] = AppEventUtil.GetDaysSinceInstall();
			_params["PLAYER_LEVEL_HIGHEST_PLAYABLE"] = AppEventUtil.GetHighestPlayableLevel();
			_params["PLAYER_RANGE_50_HIGHEST_PLAYABLE"] = AppEventUtil.GetHighestPlayableLevel50Range();

			FB.LogAppEvent(APPEVENT_NAME, 1, _params);

			AppEventBase.SendAppEventToJandi(APPEVENT_NAME, 1, _params);
		}
	}

}
