using DorteRia;
using UnityEngine;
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
			Assert.True(log.IndexOf("[Loader] tables loaded") < log.IndexOf("[Loader] verify ok"));
			Assert.True(log.IndexOf("[Loader] config ok") < log.IndexOf("[Loader] user get ok"));
			Assert.True(GameConfig.CA_UID > 0);
			Assert.Equal(GameConfig.CA_UID, Game.User.basicUserData.ca_uid);
			Assert.NotNull(SingletonForGameObject<DataSyncManager>.Instance.versionSpecRes);
		}
	}
}
