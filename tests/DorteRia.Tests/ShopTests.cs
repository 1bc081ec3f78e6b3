/*
 * Drives the game's shop popups through simulated boot, clicks and frame time, and checks jewels,
 * items, lives and moves both in local user data and on the server. Helpers read local state, find
 * the newest active popup of a type, click buttons by hierarchy path and count successful requests
 * in the game log. ServerUser re-fetches the user from the server so each test can check that a
 * local change reached it. Most tests start with Lobby, which needs a fresh boot that shows the
 * daily reward first.
 */
using System.Linq;
using DorteRia.PlayOn.RunAway.Ingame;
using DorteRia.PopupSystem;
using UnityEngine;
using Xunit;

namespace DorteRia.Tests
{
	public class ShopTests
	{
		static BasicUserData Basic { get { return Game.User.basicUserData; } }
		static LifeManager Life { get { return SingletonForGameObject<LifeManager>.Instance; } }
		static int Count(int item) { return Game.User.itemUserData.GetItemUserDatatSpecByIDX(item).item_cnt; }
		/// <summary>
		/// Counts log lines for a 200 answer on exactly this route: for "shop", a line with "POST
		/// /v1/shop 200" matches but "POST /v1/shop/buy/jewel 200" does not, because "/buy" follows
		/// "shop" instead of " 200".
		/// </summary>
		static int Requests(string route) { return Game.Log.Split('\n').Count(l => l.Contains("POST /v1/" + route + " 200")); }

		/// <summary>
		/// Several instances of a popup type may exist at once, so the last one still active in the
		/// hierarchy is taken; null means none is showing.
		/// </summary>
		static T Shown<T>() where T : AbstractPopup
		{
			return UnityEngine.Object.FindObjectsOfType<T>().LastOrDefault(p => p.gameObject.activeInHierarchy);
		}

		/// <summary>
		/// Buttons are clicked by the path popup name, slash, child name, so the popup's GameObject
		/// name must match what Game.Click looks up.
		/// </summary>
		static void Tap(AbstractPopup popup, string button) { Game.Click(popup.name + "/" + button); }

		/// <summary>Boots to the lobby and closes the new user's daily reward unclaimed.</summary>
		static void Lobby()
		{
			Game.Boot();
			Game.Run(0.5f);
			Tap(Shown<PopupDailyReward>(), "btnClose");
			Assert.True(Game.RunUntil(() => Shown<PopupDailyReward>() == null));
		}

		internal static UserGetRes ServerUser()
		{
			bool done = false;
			// The callback only sets a flag; the data is read afterwards from
			// DataSyncManager.userServerData, which the call fills.
			Singleton<NetworkManager>.Instance.UserGet(() => done = true);
			Assert.True(Game.RunUntil(() => done), "user get failed:\n" + Game.Log);
			return SingletonForGameObject<DataSyncManager>.Instance.userServerData;
		}

		/// <summary>Opens the jewel shop from the lobby's jewel button, its products fetched from the server.</summary>
		static PopupJewelShop OpenJewelShop()
		{
			Game.Click("btnJewel");
			// The shop popup alone is not enough: the purchaser and the billing store must both
			// report initialized, and the extra 1.5 seconds lets the product texts fill in before
			// they are read.
			Assert.True(Game.RunUntil(() => Shown<PopupJewelShop>() != null && InAppPurchaser.HAS_INITIALIZED && Billing.Store.IsInitialized));
			Game.Run(1.5f);
			return Shown<PopupJewelShop>();
		}

		[Fact]
		public void DailyRewardClaimGivesUnlimitedLifeAndItem11AndTellsServer()
		{
			Game.Boot();
			PopupDailyReward popup = Shown<PopupDailyReward>();
			Assert.NotNull(popup);
			// The item count is read only after half a second, once the popup has settled, so the
			// +1 check is measured from that baseline.
			Game.Run(0.5f);
			int items = Count(11);

			Tap(popup, "btnClaim");

			Assert.True(Game.RunUntil(() => Requests("user/" + GameConfig.CA_UID + "/reward/daily") == 1), Game.Log);
			Assert.Equal(items + 1, Count(11));
			Assert.True(Life.isUnlimitedMode);
			// Unlimited lives must end about 1800 seconds (30 minutes) from now; the lower bound
			// 1790 allows for simulated time passing before the check.
			Assert.InRange(Basic.life_time - Utils.GetCurrentTimeSecondFromEpoch(), 1790, 1800);
			Assert.Equal(0, ServerUser().daily_reward);
			// Claimed once: the same button now only closes.
			Tap(popup, "btnClaim");
			Assert.True(Game.RunUntil(() => Shown<PopupDailyReward>() == null));
			Assert.Equal(items + 1, Count(11));
		}

		[Fact]
		public void ItemShopBuysItemSetWithJewels()
		{
			// Setting 100 jewels gives a known balance, so after a buy at price p the local and
			// server balance must both be 100 - p.
			Lobby();
			Basic.UpdateJewel(100);
			int price = Game.User.itemUserData.GetItemUserDatatSpecByIDX(11).GetJewelPrice();
			int items = Count(11);
			bool closed = false;
			PopupItemShop popup = Game.Show<PopupItemShop>(E_Resource.PopupItemShop);
			popup.Set(11, () => closed = true);
			Game.Run(0.5f);
			Assert.Equal(price.ToString(), popup.tfPrice.text);

			Tap(popup, "btnBuy");

			// These checks run right after the tap, before any frame, so the jewel deduction and
			// the three added items happen locally at once, while the server request is awaited
			// afterwards.
			Assert.Equal(100 - price, Basic.credit);
			Assert.Equal(items + 3, Count(11));
			Assert.True(Game.RunUntil(() => closed && Requests("shop/buy/item") == 1), Game.Log);
			Assert.Equal(100 - price, ServerUser().user.jewel);
		}

		[Fact]
		public void LifeShopShowsMissingLivesThenRefillFillsThemForJewels()
		{
			Lobby();
			// Ten decreases must reach zero lives, which the next assertion checks before the shop
			// is opened.
			for (int i = 0; i < 10; i++)
				Life.Decrease();
			Assert.Equal(0, Life.currentLife);
			int price = DataManager.Instance.GetSpecData().optionSpecData.price_full_lives;
			// Giving price + 7 jewels means a correct refill leaves exactly 7.
			Basic.UpdateJewel(price + 7);

			Game.Click("btnHeart");
			Game.Run(0.7f);
			PopupLifeShop popup = Shown<PopupLifeShop>();
			Assert.Equal("Need more lives?", popup.tfTitle.text);
			Assert.Equal(price.ToString(), popup.tfPrice.text);

			Tap(popup, "btnLife");

			// After the refill the same popup switches texts to the full-lives state, which shows
			// only after a frame has run.
			Assert.Equal(7, Basic.credit);
			Assert.True(Life.IsFreeChargeMax());
			Game.Run(0.1f);
			Assert.Equal("Full lives!", popup.tfTitle.text);
			Assert.Equal("OK!", popup.tfPrice.text);
			Assert.True(Game.RunUntil(() => Requests("shop/buy/life") == 1), Game.Log);
			// Full lives: the button is OK and opens the play popup.
			Tap(popup, "btnLife");
			Assert.NotNull(Shown<PopupGamePlay>());
			Assert.Null(Shown<PopupLifeShop>());
		}

		[Fact]
		public void OutOfMovesBuysFiveMovesForJewels()
		{
			Lobby();
			SingletonForGameObject<Lobby>.Instance.GameStart(0);
			Game.Run(1f);
			GameState state = SingletonForGameObject<GameState>.Instance;
			int moves = state.CurrentMove;
			int price = DataManager.Instance.GetSpecData().optionSpecData.price_five_move;
			// With price + 2 jewels, one purchase must leave exactly 2 locally and on the server.
			Basic.UpdateJewel(price + 2);
			bool closed = false;
			PopupIngameOutOfMoves popup = Game.Show<PopupIngameOutOfMoves>(E_Resource.PopupIngameOutOfMoves);
			popup.Set(() => closed = true);
			Game.Run(1f);

			Tap(popup, "btnAddMoves");

			// Both the move counter and the remaining moves rise by five.
			Assert.Equal(moves + 5, state.CurrentMove);
			Assert.Equal(moves + 5, state.RemainMove);
			Assert.Equal(2, Basic.credit);
			Assert.True(Game.RunUntil(() => closed && Requests("shop/buy/move") == 1), Game.Log);
			Assert.Equal(2, ServerUser().user.jewel);
		}

		[Fact]
		public void JewelShopListsServerProductsRefusesUnpaidAndCreditsPaidAfterServerConfirms()
		{
			Lobby();
			int jewels = Basic.credit;
			PopupJewelShop shop = OpenJewelShop();
			Assert.Equal(1, Requests("shop"));
			// These product texts come from the server's shop response, counted once by
			// Requests("shop") above.
			Assert.Equal("30", shop.arrTextCoin[0].text);
			Assert.Equal("$2.99", shop.arrTextPrice[0].text);
			Assert.Equal("70", shop.arrTextCoin[1].text);

			// Without PayNextPurchaseForTest the store does not pay, so the game shows the retry
			// message, credits nothing and sends no buy request.
			Tap(shop, "arrButtonPurchase0");
			Assert.True(Game.RunUntil(() => Shown<PopupCommon>() != null));
			string retry = SingletonForGameObject<TableManager>.Instance.GetstringtableRow(Table_stringtableRow.PURCHASE_RETRY_AGAIN).GetLocalString();
			Assert.Equal(retry, Shown<PopupCommon>().tfMessage.text);
			Assert.Equal(jewels, Basic.credit);
			Assert.Equal(0, Requests("shop/buy/jewel"));

			Billing.Store.PayNextPurchaseForTest();
			Tap(shop, "arrButtonPurchase0");
			// Jewels arrive only after the paid purchase is sent to shop/buy/jewel; 30 matches the
			// first product's coin text.
			Assert.True(Game.RunUntil(() => Basic.credit == jewels + 30), Game.Log);
			Assert.Equal(1, Requests("shop/buy/jewel"));
			Assert.Equal(1, Basic.pay_cnt);
			UserGetRes server = ServerUser();
			Assert.Equal(1, server.user.pay_cnt);
			Assert.Equal(jewels + 30, server.user.jewel);
			Assert.True(Game.RunUntil(() => Shown<PopupJewelShop>() == null));
		}

		[Fact]
		public void ShopsRefuseWithoutEnoughJewelsAndOpenTheJewelShop()
		{
			Lobby();
			Basic.UpdateJewel(0);
			int items = Count(12);
			PopupItemShop itemShop = Game.Show<PopupItemShop>(E_Resource.PopupItemShop);
			itemShop.Set(12, null);
			Game.Run(0.5f);
			// Cleared so the negative feedback sound found below can only come from this tap.
			AudioSource.playedClips.Clear();

			Tap(itemShop, "btnBuy");

			Assert.Contains("st_sfx_common_feedback_negative", AudioSource.playedClips);
			Assert.Equal(items, Count(12));
			Assert.Equal(0, Basic.credit);
			Assert.True(Game.RunUntil(() => Shown<PopupJewelShop>() != null), "no jewel shop after the refusal");
			Assert.Equal(0, Requests("shop/buy/item"));

			for (int i = 0; i < 10; i++)
				Life.Decrease();
			PopupLifeShop lifeShop = Game.Show<PopupLifeShop>(E_Resource.PopupLifeShop);
			Game.Run(0.7f);
			Tap(lifeShop, "btnLife");
			// With no jewels the life button is turned off after the tap; the second of frames
			// afterwards shows no life, jewel or request change.
			Assert.False(lifeShop.btnLife.interactable);
			Game.Run(1f);
			Assert.Equal(0, Life.currentLife);
			Assert.Equal(0, Basic.credit);
			Assert.Equal(0, Requests("shop/buy/life"));
		}

		[Fact]
		public void OutOfMovesWithoutEnoughJewelsAddsNoMoves()
		{
			Lobby();
			SingletonForGameObject<Lobby>.Instance.GameStart(0);
			Game.Run(1f);
			GameState state = SingletonForGameObject<GameState>.Instance;
			int moves = state.CurrentMove;
			// One jewel short of the five-move price.
			Basic.UpdateJewel(DataManager.Instance.GetSpecData().optionSpecData.price_five_move - 1);
			PopupIngameOutOfMoves popup = Game.Show<PopupIngameOutOfMoves>(E_Resource.PopupIngameOutOfMoves);
			popup.Set(() => { });
			Game.Run(1f);

			Tap(popup, "btnAddMoves");

			Assert.Equal(moves, state.CurrentMove);
			Assert.True(Game.RunUntil(() => Shown<PopupJewelShop>() != null));
			Assert.Equal(DataManager.Instance.GetSpecData().optionSpecData.price_five_move - 1, Basic.credit);
			Assert.Equal(0, Requests("shop/buy/move"));
		}

		[Fact]
		public void JewelsAreNotCreditedWithoutServerConfirmation()
		{
			Lobby();
			AccessToken token = Singleton<AccessToken>.Instance;
			string good = token.GetToken().Substring("Bearer ".Length);
			string[] parts = good.Split('.');
			// Keeps the token's first two dot-separated parts and replaces the third, which the
			// server answers with error 401.
			string forged = parts[0] + "." + parts[1] + ".forged";
			try
			{
				// The shop info answered with an error: no shop opens.
				token.SetData(forged);
				Game.Click("btnJewel");
				// A cover object appears at once while the shop request runs and must go away
				// again even though the request failed.
				Assert.NotNull(GameObject.Find("CanvasCoverManager(Clone)"));
				Assert.True(Game.RunUntil(() => GameObject.Find("CanvasCoverManager(Clone)") == null), "the cover stays up");
				Assert.Contains("POST /v1/shop 200 error 401", Game.Log);
				Assert.Null(Shown<PopupJewelShop>());

				token.SetData(good);
				int jewels = Basic.credit;
				PopupJewelShop shop = OpenJewelShop();

				// Paid by the store, but the server refuses the request: no jewels.
				token.SetData(forged);
				Billing.Store.PayNextPurchaseForTest();
				Tap(shop, "arrButtonPurchase1");
				Assert.True(Game.RunUntil(() => Game.Log.Contains("POST /v1/shop/buy/jewel 200 error 401")));
				Assert.True(Game.RunUntil(() => Shown<PopupNetworkDisconnected>() != null));
				Assert.Equal(jewels, Basic.credit);

				// Paid by the store, the server unreachable: no jewels.
				token.SetData(good);
				// An unreachable local address, so the buy request cannot be answered.
				GameConfig.SERVER_URL = "http://127.0.0.1:9/v1";
				Billing.Store.PayNextPurchaseForTest();
				Tap(shop, "arrButtonPurchase2");
				Assert.True(Game.RunUntil(() => Game.Log.Contains("Billing purchase st_price_tier_015: Paid")));
				// Real sleeps between simulated frames give the failing network request wall-clock
				// time to end before the balance is checked.
				for (int i = 0; i < 20; i++) { System.Threading.Thread.Sleep(50); Game.Run(0.1f); }
				Assert.Equal(jewels, Basic.credit);
				Assert.Equal(0, Basic.pay_cnt);

				GameConfig.SERVER_URL = Game.ServerPrefix + "v1";
				UserGetRes server = ServerUser();
				Assert.Equal(0, server.user.pay_cnt);
			}
			finally
			{
				GameConfig.SERVER_URL = Game.ServerPrefix + "v1";
				// Closes the store transactions that were paid but never credited, including
				// st_price_tier_015 seen in the log, whether or not the assertions passed.
				Billing.Store.FinishTransaction("st_price_tier_007");
				Billing.Store.FinishTransaction("st_price_tier_015");
			}
		}
	}
}
