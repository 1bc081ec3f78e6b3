/*
 * Two event builders for the furniture meta game: one logs a single furniture change and the other
 * a completed trailer stage. Callers set the public fields first, since makeAndFlushEvent reads
 * them together with live coin, life, spend and level data. It fills _params and sends the result
 * with value 1 to FB.LogAppEvent and SendAppEventToJandi. Both return early without sending when
 * the Facebook SDK is not initialized.
 */
using UnityEngine;
using Facebook.Unity;

namespace DorteRia
{
	public class MetaChangeFurnitureAppEvent : AppEventBase
	{
		string APPEVENT_NAME = "META_CHANGE_FURNITURE";

		/// <summary>
		/// Public inputs defaulting to 1; set them before calling makeAndFlushEvent, which copies
		/// them into the event and passes the stage number to the progress lookup.
		/// </summary>
		public int TRAILER_STAGE_NUMBER = 1;
		public int TRAILER_FURNITURE_ID = 1;
		public int TRAILER_FRUNITURE_ORDER = 1;

		public MetaChangeFurnitureAppEvent()
		{
		}

		public void makeAndFlushEvent()
		{
			if (FB.IsInitialized == false)
				return;

			BasicUserData userData = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData;

			_params["TRAILER_STAGE_NUMBER"] = TRAILER_STAGE_NUMBER;
			_params["TRAILER_FURNITURE_ID"] = TRAILER_FURNITURE_ID;
			_params["TRAILER_FRUNITURE_ORDER"] = TRAILER_FRUNITURE_ORDER;
			_params["PLAYER_COIN_BALANCE_BEFORE_EVENT"] = userData.coin;


			_params["TRAILER_STAGE_PROGRESS"] = AppEventUtil.GetTrailerOpenedFurnitureNum(TRAILER_STAGE_NUMBER);
			// Fills the "{0}_{1}_{2}" pattern with stage, furniture id and order, so 2, 7 and 3
			// give 2_7_3.
			_params["INTERNAL_CODE_OF_FRUNITURE"] = Utility.UseStringBuilder("{0}_{1}_{2}", TRAILER_STAGE_NUMBER, TRAILER_FURNITURE_ID, TRAILER_FRUNITURE_ORDER);

			_params["PLAYER_LIFE_REMAINS"] = SingletonForGameObject<LifeManager>.Instance.currentLife;

			_params["PLAYER_TOTAL_SPENT_IN_DOLLAR"] = userData.pay_total;
			_params["DID_PLAYER_EVER_PAY"] = userData.pay_cnt > 0 ? "YES" : "NO";

			_params["PLAYER_DAYS_SINCE_INSTALL"] = AppEventUtil.GetDaysSinceInstall();
			_params["PLAYER_LEVEL_HIGHEST_PLAYABLE"] = AppEventUtil.GetHighestPlayableLevel();
			_params["PLAYER_RANGE_50_HIGHEST_PLAYABLE"] = AppEventUtil.GetHighestPlayableLevel50Range();

			_params["DEVICE_PLATFORM"] = AppEventUtil.GetDevicePlatform();

			FB.LogAppEvent(APPEVENT_NAME, 1, _params);

			AppEventBase.SendAppEventToJandi(APPEVENT_NAME, 1, _params);

		}

	}


	public class MetaStageCompletedAppEvent : AppEventBase
	{
		string APPEVENT_NAME = "META_STAGE_COMPLETED";

		public int TRAILER_STAGE_NUMBER = 1;
		public int LAST_BOUGHT_FURNITURE_ID = 1;

		public MetaStageCompletedAppEvent()
		{
		}

		public void makeAndFlushEvent()
		{
			if (FB.IsInitialized == false)
				return;

			BasicUserData userData = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData;

			// The stage number selects the episode's furniture set, and the furniture id selects
			// the price within that set.
			int furniturePrice = SingletonForGameObject<DataManager>.Instance.GetSpecData().furnitureSpecData.GetEpisodeFurniture(TRAILER_STAGE_NUMBER).GetFurniturePrice(LAST_BOUGHT_FURNITURE_ID);

			_params["TRAILER_STAGE_NUMBER"] = TRAILER_STAGE_NUMBER;
			_params["LAST_BOUGHT_FURNITURE_ID"] = LAST_BOUGHT_FURNITURE_ID;
			_params["LAST_BOUGHT_FURNITURE_PRICE"] = furniturePrice;
			// Adds the furniture price back onto the current coins to report the balance before
			// that purchase, e.g. 300 coins left after a 200-coin item reports 500.
			_params["PLAYER_COIN_BALANCE_BEFORE_EVENT"] = userData.coin + furniturePrice;


			_params["PLAYER_LIFE_REMAINS"] = SingletonForGameObject<LifeManager>.Instance.currentLife;

			_params["PLAYER_TOTAL_SPENT_IN_DOLLAR"] = userData.pay_total;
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
