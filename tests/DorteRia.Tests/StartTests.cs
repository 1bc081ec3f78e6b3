/*
 * Checks the Loader's start-up sequence through its log lines: a normal boot, and a boot with the
 * server unreachable that falls back to local mode.
 */
using DorteRia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace DorteRia.Tests
{
	public class StartTests
	{
		[Fact]
		public void StartBootsToLobbyThroughVerifyConfigAndUserGet()
		{
			Game.Boot();

			string log = Game.Log;
			// Log order proves the steps ran in sequence: tables before verify, config before user
			// get.
			Assert.True(log.IndexOf("[Loader] tables loaded") < log.IndexOf("[Loader] verify ok"));
			Assert.True(log.IndexOf("[Loader] config ok") < log.IndexOf("[Loader] user get ok"));
			Assert.True(GameConfig.CA_UID > 0);
			Assert.Equal(GameConfig.CA_UID, Game.User.basicUserData.ca_uid);
			Assert.NotNull(SingletonForGameObject<DataSyncManager>.Instance.versionSpecRes);
		}

		[Fact]
		public void ServerDownShowsDisconnectedPopupWithCodeAndOkStartsLocalMode()
		{
			// Game.Fresh cannot re-run GameConfig's initializer (reflection runs a type initializer only once),
			// so the unreachable address and local mode are set and restored here.
			Game.Fresh();
			GameConfig.SERVER_URL = "http://127.0.0.1:9/v1";
			try
			{
				new GameObject("Loader").AddComponent<Loader>();
				Assert.True(Game.RunUntil(() => Game.Log.Contains("[Loader] network fail")), Game.Log);

				// The popup code joins type and code with an underscore: type 3 and code -1 show
				// as "3_-1".
				Assert.Contains("[Loader] network fail: type 3, code -1", Game.Log);
				Assert.Equal("Code: 3_-1", Game.Find<Text>("tfCode").text);
				// The disconnected popup offers no close button, only okay, which starts local
				// mode.
				Assert.Null(Game.Find<Button>("btnClose"));
				Assert.DoesNotContain("[Loader] verify ok", Game.Log);
				Game.Run(1f);
				Game.Click("btnOkay");
				Assert.True(Game.RunUntil(() => Game.Log.Contains("[Lobby] start")), Game.Log);

				Assert.True(GameConfig.IS_LOCAL);
				Assert.Contains("[Loader] local mode", Game.Log);
				Assert.NotNull(Game.User.specVersionUserData);
			}
			finally
			{
				GameConfig.SERVER_URL = Game.ServerPrefix + "v1";
				GameConfig.IS_LOCAL = false;
			}
		}
	}
}
