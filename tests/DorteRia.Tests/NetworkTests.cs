/*
 * Exercises the network layer against the test server through the Game harness: token refresh,
 * server error codes, the map tool request, shop spec versions, resending saved packets and the
 * loader's failure popup. UserGet turns the callback-based profile request into a bool by running
 * the game until one of its callbacks fires. Several tests change static GameConfig values such as
 * the uid or the server URL to force a failure, and some put them back afterwards. Log checks
 * usually start at a mark taken as the log's length, so only text written afterwards counts.
 */
using System;
using System.IO;
using System.Text;
using DorteRia;
using DorteRia.PlayOn.RunAway.Ingame;
using DorteRia.PopupSystem;
using UnityEngine.UI;
using Xunit;

namespace DorteRia.Tests
{
	public class NetworkTests
	{
		static NetworkManager Net { get { return Singleton<NetworkManager>.Instance; } }
		static AccessToken Token { get { return Singleton<AccessToken>.Instance; } }

		/// <summary>The log printed after the given length of it.</summary>
		static string LogSince(int mark) { return Game.Log.Substring(mark); }

		/// <summary>Asks the server for the profile; true on success, false on the failure callback.</summary>
		static bool UserGet()
		{
			// Stays null until a callback runs; RunUntil fails the test if none arrives, and the
			// value tells which callback ran.
			bool? ok = null;
			Net.UserGet(() => ok = true, () => ok = false);
			Assert.True(Game.RunUntil(() => ok != null), "user get got no answer:\n" + Game.Log);
			return ok.Value;
		}

		[Fact]
		public void ExpiredTokenQueuesPacketThenVerifiesAndResendsIt()
		{
			Game.Boot();
			string oldToken = Token.GetToken();
			// An exp an hour before iat makes the token expired without waiting for it to run out.
			Token.exp = Token.iat - 3600;
			Assert.True(Token.IsExpire());
			int mark = Game.Log.Length;

			// While the token is expired the nickname request is held, verify runs first and the
			// held request is then sent.
			Net.NickName("Queued Name");
			Assert.True(Game.RunUntil(() => LogSince(mark).Contains("/nickname 200")), LogSince(mark));

			string log = LogSince(mark);
			// Verify's 200 must appear before the nickname's 200 in the new log text.
			Assert.True(log.IndexOf("POST /v1/auth/verify 200") >= 0 && log.IndexOf("POST /v1/auth/verify 200") < log.IndexOf("/nickname 200"), log);
			Assert.False(Token.IsExpire());
			Assert.NotEqual(oldToken, Token.GetToken());
			Assert.True(UserGet());
			// A fresh profile fetch shows that the server stored the held nickname.
			Assert.Equal("Queued Name", SingletonForGameObject<DataSyncManager>.Instance.userServerData.user.nickname);
		}

		[Fact]
		public void MapToolRequestAnswersTheAskedLevel()
		{
			Game.Fresh();
			ResPacketLevelData got = null;
			// Asks for level 7; the answer must list exactly that one level, with its move count
			// and boosters.
			NetRequestLevelData.Request(7, res => got = res);
			Assert.True(Game.RunUntil(() => got != null), Game.Log);

			Assert.Contains("POST /v1/maptool 200", Game.Log);
			Assert.False(got.IsError());
			PacketGameInfo level = Assert.Single(got.game);
			Assert.Equal(7, level.gid);
			Assert.Equal(27, level.move_cnt);
			Assert.Equal(3, level.boosters);
		}

		[Fact]
		public void ServerShopVersionMarksShopForUpdateUntilShopInfoSyncsIt()
		{
			Game.Boot();
			SpecVersionUserData versions = Game.User.specVersionUserData;
			// Right after boot the shop spec is behind the server's version, so an update is
			// needed.
			Assert.True(versions.CheckShopInfoNeedUpdate());

			bool synced = false;
			Net.ShopInfo(() => synced = true);
			Assert.True(Game.RunUntil(() => synced), Game.Log);
			Assert.False(versions.CheckShopInfoNeedUpdate());

			// A new server version entry for the shop spec marks it as needing an update again.
			versions.UpdateServerVersionData(new[] { new SpecVersionParamData { spec = "shop", version = 2 } });
			Assert.True(versions.CheckShopInfoNeedUpdate());
		}

		[Fact]
		public void ServerAnswers1001And401ReachUserGetFailureAndAreNotApplied()
		{
			Game.Boot();
			// Saved so the uid can be restored and so the test can check that neither failure
			// changed these values.
			int uid = GameConfig.CA_UID;
			bool dailyReward = GameConfig.HAS_DAILY_REWARD;

			// An unknown uid in the path: wrong parameters.
			GameConfig.CA_UID = 99999;
			Assert.False(UserGet());
			GameConfig.CA_UID = uid;
			// The server answers 200 with error 1001 in the body, and that still reaches the
			// failure callback.
			Assert.Contains("/v1/user/99999 200 error 1001", Game.Log);

			// A token the server never issued: wrong access token.
			int now = Utils.GetCurrentTimeSecondFromEpoch();
			// The payload holds an iat of now and an exp an hour later, base64 without padding, so
			// the client sees a live token that the server never issued.
			string payload = Convert.ToBase64String(Encoding.UTF8.GetBytes("{\"iat\":" + now + ",\"exp\":" + (now + 3600) + "}")).TrimEnd('=');
			Token.SetData("e30." + payload + ".forged");
			// Locally the token counts as valid, so the rejection must come from the server.
			Assert.False(Token.IsExpire());
			Assert.False(UserGet());
			Assert.Contains("/v1/user/" + uid + " 200 error 401", Game.Log);

			Assert.Equal(uid, SingletonForGameObject<DataSyncManager>.Instance.userServerData.user.uid);
			Assert.Equal(dailyReward, GameConfig.HAS_DAILY_REWARD);
		}

		[Fact]
		public void UnreachableServerReachesUserGetFailure()
		{
			Game.Boot();
			// Nothing listens at this address, and the connection failure must also reach the
			// failure callback.
			GameConfig.SERVER_URL = "http://127.0.0.1:1/v1";
			Assert.False(UserGet());
		}

		[Fact]
		public void FailedVerifyForExpiredTokenReachesQueuedUserGetFailure()
		{
			Game.Boot();
			Token.exp = Token.iat - 3600;
			// With the token expired the profile request waits for verify; a missing path makes
			// verify fail, and that failure must reach the waiting request's failure callback.
			GameConfig.SERVER_URL = Game.ServerPrefix + "v1/missing";
			Assert.False(UserGet());
			Assert.Contains("/v1/missing/auth/verify", Game.Log);
		}

		[Fact]
		public void SavedPacketStaysUntilServerTakesItsText()
		{
			Game.Boot();
			// Write saves the request to a file and returns the file's path.
			string path = Singleton<LocalPacketManager>.Instance.Write(new NicknameReq { nickname = "Saved Name" }, "USER_NAME");
			int uid = GameConfig.CA_UID;
			GameConfig.CA_UID = 99999;
			int mark = Game.Log.Length;
			Net.SendLocalPacket(path, File.ReadAllText(path));
			// The refused URL still holds 99999 after this restore, so the path is built during
			// the send call.
			GameConfig.CA_UID = uid;
			Assert.True(Game.RunUntil(() => LogSince(mark).Contains("/v1/user/99999/nickname 200 error 1001")), LogSince(mark));
			// RunUntil returning false over 2 s shows that the refused packet's file was kept.
			Assert.False(Game.RunUntil(() => !File.Exists(path), 2f), "the refused packet was deleted");

			Net.SendLocalPacket(path, File.ReadAllText(path));
			// Once the server takes the packet, its file is deleted.
			Assert.True(Game.RunUntil(() => !File.Exists(path)), Game.Log);
			Assert.True(UserGet());
			Assert.Equal("Saved Name", SingletonForGameObject<DataSyncManager>.Instance.userServerData.user.nickname);
		}

		[Fact]
		public void ConfigErrorAnswerReachesLoaderFailPopupWhoseCloseRetriesConfig()
		{
			Game.Boot();
			GameConfig.SERVER_URL = Game.ServerPrefix + "v1/missing";
			int mark = Game.Log.Length;
			Net.Config();
			Assert.True(Game.RunUntil(() => LogSince(mark).Contains("[Loader] network fail")), LogSince(mark));
			GameConfig.SERVER_URL = Game.ServerPrefix + "v1";

			// A missing path gives a 404, and the popup's code joins type 2 with that HTTP code.
			Assert.Contains("[Loader] network fail: type 2, code 404", LogSince(mark));
			Assert.Equal("Code: 2_404", Game.Find<Text>("tfCode").text);
			// The 1 s run lets the popup open before close is tapped; close retries config at the
			// URL restored above.
			Game.Run(1f);
			Game.Click("btnClose");
			Assert.True(Game.RunUntil(() => LogSince(mark).Contains("[Loader] config ok")), LogSince(mark));
		}

		[Fact]
		public void MapToolErrorAnswerStopsWithPopupAndSkipsCallback()
		{
			Game.Fresh();
			bool called = false;
			// Level 0 draws error 1001; the request shows a common popup and never calls back.
			NetRequestLevelData.Request(0, res => called = true);
			// Either outcome ends the wait, so a wrongly made callback is caught as well.
			Assert.True(Game.RunUntil(() => UnityEngine.Object.FindObjectOfType<PopupCommon>() != null || called), Game.Log);

			Assert.False(called);
			Assert.Contains("POST /v1/maptool 200 error 1001", Game.Log);
			Assert.Equal("Network Error, error code : 1001", UnityEngine.Object.FindObjectOfType<PopupCommon>().tfMessage.text);
		}
	}
}
