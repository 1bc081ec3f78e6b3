/*
 * Three event builders for the review popup: later, okay and opened. Each returns early when the
 * Facebook SDK is not initialized; otherwise it fills _params with install age, level, trailer
 * progress and remaining lives and sends the event with value 1 to FB.LogAppEvent and
 * SendAppEventToJandi. The later and okay events also report spend, purchase count, jewel and coin
 * balances and item counts, while the opened event carries none of those.
 */
using UnityEngine;
using Facebook.Unity;

namespace DorteRia
{
	/// <summary>
	/// Builds the same keys and values as ReviewPopupOkayAppEvent; the two events differ only in
	/// their name.
	/// </summary>
	public class ReviewPopupLaterAppEvent : AppEventBase
	{
		string APPEVENT_NAME = "REVIEW_POPUP_LATER";

		public ReviewPopupLaterAppEvent()
		{
		}
		public void makeAndFlushEvent()
		{
			if (FB.IsInitialized == false)
				return;

			BasicUserData userData = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData;

			_params["PLAYER_TOTAL_SPENT_IN_DOLLAR"] = userData.pay_total;
			_params["PLAYER_TOTAL_PURCHASE_COUNT"] = userData.pay_cnt;

			_params["PLAYER_DAYS_SINCE_INSTALL"] = AppEventUtil.GetDaysSinceInstall();
			_params["PLAYER_DATE_OF_INSTALL"] = AppEventUtil.GetDateOfInstall();
			_params["PLAYER_LEVEL_HIGHEST_PLAYABLE"] = AppEventUtil.GetHighestPlayableLevel();
			_params["PLAYER_RANGE_50_HIGHEST_PLAYABLE"] = AppEventUtil.GetHighestPlayableLevel50Range();

			_params["TRAILER_STAGE_NUMBER"] = AppEventUtil.GetTrailerStageNum();
			// Passes -1 to the progress lookup, whereas ReviewPopupOpenedAppEvent passes the
			// current stage number explicitly.
			_params["TRAILER_STAGE_PROGRESS"] = AppEventUtil.GetTrailerOpenedFurnitureNum(-1);
			_params["PLAYER_JEWEL_BALANCE_BEFORE_EVENT"] = userData.credit;
			_params["PLAYER_COIN_BALANCE_BEFORE_EVENT"] = userData.coin;
			_params["PLAYER_ITEM_REMAINS_ERASER"] = AppEventUtil.GetItemErasePossNum();
			_params["PLAYER_ITEM_REMAINS_SCISSORS"] = AppEventUtil.GetItemScissorsPossNum();
			// Remaining lives are read from LifeManager at send time, not from the user data
			// snapshot used above.
			_params["PLAYER_LIFE_REMAINS"] = SingletonForGameObject<LifeManager>.Instance.currentLife;

			FB.LogAppEvent(APPEVENT_NAME, 1, _params);

			AppEventBase.SendAppEventToJandi(APPEVENT_NAME, 1, _params);

		}

	}

	/// <summary>
	/// Same parameters as ReviewPopupLaterAppEvent, sent under REVIEW_POPUP_OK.
	/// </summary>
	public class ReviewPopupOkayAppEvent : AppEventBase
	{
		string APPEVENT_NAME = "REVIEW_POPUP_OK";

		public ReviewPopupOkayAppEvent()
		{
		}
		public void makeAndFlushEvent()
		{
			if (FB.IsInitialized == false)
				return;

			BasicUserData userData = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData;

			_params["PLAYER_TOTAL_SPENT_IN_DOLLAR"] = userData.pay_total;
			_params["PLAYER_TOTAL_PURCHASE_COUNT"] = userData.pay_cnt;

			_params["PLAYER_DAYS_SINCE_INSTALL"] = AppEventUtil.GetDaysSinceInstall();
			_params["PLAYER_DATE_OF_INSTALL"] = AppEventUtil.GetDateOfInstall();
			_params["PLAYER_LEVEL_HIGHEST_PLAYABLE"] = AppEventUtil.GetHighestPlayableLevel();
			_params["PLAYER_RANGE_50_HIGHEST_PLAYABLE"] = AppEventUtil.GetHighestPlayableLevel50Range();

			_params["TRAILER_STAGE_NUMBER"] = AppEventUtil.GetTrailerStageNum();
			_params["TRAILER_STAGE_PROGRESS"] = AppEventUtil.GetTrailerOpenedFurnitureNum(-1);
			_params["PLAYER_JEWEL_BALANCE_BEFORE_EVENT"] = userData.credit;
			_params["PLAYER_COIN_BALANCE_BEFORE_EVENT"] = userData.coin;
			_params["PLAYER_ITEM_REMAINS_ERASER"] = AppEventUtil.GetItemErasePossNum();
			_params["PLAYER_ITEM_REMAINS_SCISSORS"] = AppEventUtil.GetItemScissorsPossNum();
			_params["PLAYER_LIFE_REMAINS"] = SingletonForGameObject<LifeManager>.Instance.currentLife;

			FB.LogAppEvent(APPEVENT_NAME, 1, _params);

			AppEventBase.SendAppEventToJandi(APPEVENT_NAME, 1, _params);

		}

	}

	/// <summary>
	/// Lighter payload than the other two: it has no spend, purchase count, currency or item
	/// fields, and it never reads the DataManager user data.
	/// </summary>
	public class ReviewPopupOpenedAppEvent : AppEventBase
	{
		string APPEVENT_NAME = "REVIEW_POPUP_OPENED";

		public ReviewPopupOpenedAppEvent()
		{
		}
		public void makeAndFlushEvent()
		{
			if (FB.IsInitialized == false)
				return;

			_params["PLAYER_DAYS_SINCE_INSTALL"] = AppEventUtil.GetDaysSinceInstall();
			_params["PLAYER_DATE_OF_INSTALL"] = AppEventUtil.GetDateOfInstall();
			_params["PLAYER_LEVEL_HIGHEST_PLAYABLE"] = AppEventUtil.GetHighestPlayableLevel();
			_params["PLAYER_RANGE_50_HIGHEST_PLAYABLE"] = AppEventUtil.GetHighestPlayableLevel50Range();

			_params["TRAILER_STAGE_NUMBER"] = AppEventUtil.GetTrailerStageNum();
			// The stage argument here is the same lookup reported under TRAILER_STAGE_NUMBER just
			// above.
			_params["TRAILER_STAGE_PROGRESS"] = AppEventUtil.GetTrailerOpenedFurnitureNum(AppEventUtil.GetTrailerStageNum());

			_params["PLAYER_LIFE_REMAINS"] = SingletonForGameObject<LifeManager>.Instance.currentLife;

			FB.LogAppEvent(APPEVENT_NAME, 1, _params);

			AppEventBase.SendAppEventToJandi(APPEVENT_NAME, 1, _params);

		}

	}

}
