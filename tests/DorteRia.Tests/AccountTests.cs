using System;
using System.IO;
using System.Linq;
using DorteRia.PlayOn.RunAway.Ingame;
using LocalNotifications;
using UnityEngine;
using Xunit;

namespace DorteRia.Tests
{
	public class AccountTests
	{
		static NetworkManager Net { get { return Singleton<NetworkManager>.Instance; } }
		static BasicUserData Basic { get { return Game.User.basicUserData; } }
		static int Count(int item) { return Game.User.itemUserData.GetItemUserDatatSpecByIDX(item).item_cnt; }
		/// <summary>
		/// Counts log lines that contain the text, so a repeated event can be told from a single
		/// one; for example, the first test waits for two "/update 200" lines.
		/// </summary>
		static int Lines(string text) { return Game.Log.Split('\n').Count(l => l.Contains(text)); }

		static T Shown<T>() where T : AbstractPopup
		{
			// Only active popups count, and of those the last in the order FindObjectsOfType
			// returns; null means none of that type is showing.
			return UnityEngine.Object.FindObjectsOfType<T>().LastOrDefault(p => p.gameObject.activeInHierarchy);
		}

		[Fact]
		public void FacebookConnectLinksToTheAccountsUserAndLoadsItsProgress()
		{
			// A new id on each run means no earlier run's user is already linked to this Facebook
			// account.
			string fbId = "fb-" + Guid.NewGuid().ToString("N");
			// Another device's user, with other progress, already linked to the Facebook account.
			Game.Boot();
			Assert.True(Game.RunUntil(() => Game.Log.Contains("/update 200")), Game.Log);
			// The first user's uid, kept so the second boot can be shown to start as someone else
			// and later to switch to this user.
			int otherUid = GameConfig.CA_UID;
			Basic.UpdateForDebugger(500);
			Basic.SetGIDForDebugger(7);
			int otherCoin = Basic.coin;
			bool linked = false;
			Net.UserUpdate();
			Net.Verify(fbId, Utility.GetDeviceID(), "", "", () => linked = true);
			// The verify callback must have run and a second "/update 200" line must follow the
			// boot's one before the first user's level and coins are relied on.
			Assert.True(Game.RunUntil(() => linked && Lines("/update 200") == 2), Game.Log);

			// This device: a new user, who connects Facebook from the settings popup.
			string savedFbUser = Environment.GetEnvironmentVariable("FB_USER_ID");
			// The second boot runs with FB_USER_ID set to the linked id; finally restores the old
			// value and logs out, so later tests start unlinked.
			Environment.SetEnvironmentVariable("FB_USER_ID", fbId);
			try
			{
				Game.Boot();
				Assert.NotEqual(otherUid, GameConfig.CA_UID);
				Game.Click("btnSetting");
				Game.Run(0.1f);
				Game.Click("goFacebook/Child1");
				PopupDataSync sync = null;
				Assert.True(Game.RunUntil(() => (sync = Shown<PopupDataSync>()) != null), Game.Log);
				Assert.Equal(2, Lines("POST /v1/auth/verify 200"));
				Assert.Null(Shown<PopupFBConnected>());
				Game.Run(0.1f);
				// 7 is the gid given to the first user; 1 is the new local user's level.
				Assert.Equal("7", sync.tfFoundLevel.text);
				Assert.Equal("1", sync.tfLocalLevel.text);
				Game.Click("btnLoadGame");
				Assert.True(Game.RunUntil(() => Shown<PopupFBConnected>() != null), Game.Log);
				Game.Run(1f);

				Assert.Equal(otherUid, GameConfig.CA_UID);
				Assert.Equal(otherUid, Basic.ca_uid);
				Assert.Equal(7, Basic.gid);
				Assert.Equal(otherCoin, Basic.coin);
				Assert.True(Facebook.Unity.FB.IsLoggedIn);
			}
			finally
			{
				Environment.SetEnvironmentVariable("FB_USER_ID", savedFbUser);
				Facebook.Unity.FB.LogOut();
			}
		}

		[Fact]
		public void DailyRewardClaimWithoutReachabilityShowsDisconnectedAndGrantsNothing()
		{
			Game.Boot();
			PopupDailyReward popup = Shown<PopupDailyReward>();
			Assert.NotNull(popup);
			Game.Run(0.5f);
			var verifier = SingletonForGameObject<IRVManager>.Instance.GetComponent<InternetReachabilityVerifier>();
			// Points the reachability check at a local address where it should fail, then waits,
			// with a limit of 30, for the status to leave NetVerified.
			verifier.customMethodURL = "http://127.0.0.1:9/v1";
			Assert.True(Game.RunUntil(() => SingletonForGameObject<IRVManager>.Instance.currentNetStatus != InternetReachabilityVerifier.Status.NetVerified, 30f), Game.Log);
			int items = Count(11);
			int lifeTime = Basic.life_time;

			// The claim button is reached by a path under the popup's own object name.
			Game.Click(popup.name + "/btnClaim");
			Game.Run(1f);

			Assert.NotNull(Shown<PopupNetworkDisconnected>());
			Assert.Null(Shown<PopupDailyReward>());
			Assert.Equal(items, Count(11));
			Assert.Equal(lifeTime, Basic.life_time);
			Assert.False(SingletonForGameObject<LifeManager>.Instance.isUnlimitedMode);
			Assert.DoesNotContain("/reward/daily", Game.Log);
		}

		[Fact]
		public void NewMemberStartLogsLaunchEventsAndReturningMemberGetsNoSegmentationOrStarterItems()
		{
			Game.Boot();
			Assert.True(Game.RunUntil(() => Game.Log.Contains("[AppEvent] ORGANIC_SEGMENTATION")), Game.Log);
			string log = Game.Log;
			Assert.Equal(1, Lines("[AppEvent] ORGANIC_SEGMENTATION"));
			Assert.Contains("FB app event ORGANIC_SEGMENTATION value=1 {IS_ORGANIC=Organic}", log);
			Assert.Contains("[AppEvent] ORGANIC_SEGMENTATION 1 IS_ORGANIC=Organic", log);
			// Only the first INITIAL_LOADING_TIME line is checked, because the reboot later adds
			// another one.
			Assert.Contains("IS_NEW_MEMBER=YES", log.Split('\n').First(l => l.Contains("[AppEvent] INITIAL_LOADING_TIME")));
			Assert.Contains("[AppEvent] INGAME_ITEM_EARNED 3 ITEM_ID=11 HOW_MANY_ITEMS=3 EARNED_BY=Initial Items When Unlocked", log);
			Assert.Contains("[AppEvent] INGAME_ITEM_EARNED 3 ITEM_ID=12 HOW_MANY_ITEMS=3 EARNED_BY=Initial Items When Unlocked", log);
			Assert.Contains("FB app event INGAME_ITEM_EARNED value=3 {ITEM_ID=11", log);
			Assert.True(Game.RunUntil(() => Game.Log.Contains("/update 200")), Game.Log);

			// Paused, a new member's session ticker stops; launched from a notification, its type is reported.
			string before = Game.Log;
			Engine.ApplicationPause(true);
			Game.Run(6f);
			// Game.Since(before) limits the check to text logged after the pause began.
			Assert.DoesNotContain("FIRST_SESSION_TIME", Game.Since(before));
			Assert.DoesNotContain("NOTIFICATION_FEEDBACK", Game.Log);
			// The launch flags are set only around the resume and cleared right after, so later
			// resumes are not reported as notification launches.
			DeviceNotifications.LaunchNotificationId = (int)NotificationID.Daily24;
			DeviceNotifications.LaunchedFromNotification = true;
			Engine.ApplicationPause(false);
			DeviceNotifications.LaunchedFromNotification = false;
			Assert.Contains("FB app event NOTIFICATION_FEEDBACK value=1 {NOTIFICATION_TYPE=Daily 24}", Game.Log);

			// The saved profile was installed three days ago and its last session ended two days ago.
			Basic.reg_date -= 3 * 86400;
			Basic.session_end_time -= 2 * 86400;
			PlayerPrefsManager.SetString("bud", JsonUtility.ToJson(Basic));
			Game.Reboot();
			Assert.True(Game.RunUntil(() => Game.Log.Contains("[Lobby] start")), Game.Log);
			Game.Run(3f);
			log = Game.Log;
			Assert.Contains("PLAYER_DAYS_SINCE_INSTALL=3", log.Split('\n').First(l => l.Contains("[AppEvent] DAILY_PLAYER_STATUS")));
			Assert.Contains("PLAYER_DAYS_SINCE_LAST_SESSION_END=2", log.Split('\n').First(l => l.Contains("[AppEvent] DAILY_PLAYER_STATUS")));
			Assert.Contains("IS_NEW_MEMBER=NO", log.Split('\n').First(l => l.Contains("[AppEvent] INITIAL_LOADING_TIME")));
			Assert.DoesNotContain("ORGANIC_SEGMENTATION", log);
			Assert.DoesNotContain("Initial Items When Unlocked", log);
		}
	}
}
