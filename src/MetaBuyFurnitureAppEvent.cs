/*
 * Fills the furniture-purchase event's parameters from the three public fields and from the
 * current user, life and spec data. It then sends the same name, value 1 and parameter set to
 * FB.LogAppEvent and to AppEventBase.SendAppEventToJandi.
 */
using UnityEngine;
using Facebook.Unity;

namespace DorteRia
{
	/// <summary>
	/// Logs one furniture purchase, like MetaChangeFurnitureAppEvent plus the price and the taps
	/// made before buying; the caller sets the three public fields first.
	/// </summary>
	public class MetaBuyFurnitureAppEvent : AppEventBase
	{
		string APPEVENT_NAME = "META_BUY_FURNITURE";

		public int TRAILER_STAGE_NUMBER = 1;
		public int TRAILER_FURNITURE_ID = 1;
		public int TRAILER_FRUNITURE_ORDER = 1;

		public MetaBuyFurnitureAppEvent()
		{
		}

		public void makeAndFlushEvent()
		{
			// When the Facebook SDK is not initialized, the method returns before either send, so
			// neither path gets the event.
			if (FB.IsInitialized == false)
				return;

			BasicUserData userData = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData;

			_params["TRAILER_STAGE_NUMBER"] = TRAILER_STAGE_NUMBER;
			_params["TRAILER_FURNITURE_ID"] = TRAILER_FURNITURE_ID;
			_params["TRAILER_FRUNITURE_ORDER"] = TRAILER_FRUNITURE_ORDER;
			// The price is looked up with the stage number as the episode and the furniture id
			// within it. The same value feeds both the price parameter and the balance correction
			// below.
			int furniturePrice = SingletonForGameObject<DataManager>.Instance.GetSpecData().furnitureSpecData.GetEpisodeFurniture(TRAILER_STAGE_NUMBER).GetFurniturePrice(TRAILER_FURNITURE_ID);
			_params["TRAILER_FURNITURE_PRICE"] = furniturePrice;
			_params["HOW_MANY_CLICKS_BEFORE_FURNITURE_BUY"] = GameConfig.HOW_MANY_CLICKS_BEFORE_FURNITURE_BUY;
			// The purchase is already deducted, so the price is added back, as in
			// MetaStageCompletedAppEvent.
			_params["PLAYER_COIN_BALANCE_BEFORE_EVENT"] = userData.coin + furniturePrice;

			_params["TRAILER_STAGE_PROGRESS"] = AppEventUtil.GetTrailerOpenedFurnitureNum(TRAILER_STAGE_NUMBER);
			// Joins the three fields with underscores; for example, stage 2, furniture 5 and order
			// 1 give "2_5_1".
			_params["INTERNAL_CODE_OF_FRUNITURE"] = Utility.UseStringBuilder("{0}_{1}_{2}", TRAILER_STAGE_NUMBER, TRAILER_FURNITURE_ID, TRAILER_FRUNITURE_ORDER);

			_params["PLAYER_LIFE_REMAINS"] = SingletonForGameObject<LifeManager>.Instance.currentLife;

			_params["PLAYER_TOTAL_SPENT_IN_DOLLAR"] = userData.pay_total;
			// Any pay count above zero reports YES; zero or less reports NO.
			_params["DID_PLAYER_EVER_PAY"] = userData.pay_cnt > 0 ? "YES" : "NO";

			_params["PLAYER_DAYS_SINCE_INSTALL"] = AppEventUtil.GetDaysSinceInstall();
			_params["PLAYER_LEVEL_HIGHEST_PLAYABLE"] = AppEventUtil.GetHighestPlayableLevel();
			_params["PLAYER_RANGE_50_HIGHEST_PLAYABLE"] = AppEventUtil.GetHighestPlayableLevel50Range();

			_params["DEVICE_PLATFORM"] = AppEventUtil.GetDevicePlatform();

			FB.LogAppEvent(APPEVENT_NAME, 1, _params);

			AppEventBase.SendAppEventToJandi(APPEVENT_NAME, 1, _params);
		}
	}

}
