using System;
using System.IO;
using System.Linq;
using DorteRia;
using LocalNotifications;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace DorteRia.Tests
{
	public class SettingsTests
	{
		static SoundManager Sound { get { return SingletonForGameObject<SoundManager>.Instance; } }

		static AudioSource BgmSource { get { return Sound.GetComponents<AudioSource>()[1]; } }

		[Fact]
		public void SettingsPopupStoresSoundTogglesRenamesOnServerAndTogglesNotifications()
		{
			Game.Boot();
			Game.Click("btnSetting");
			Game.Run(0.1f);
			Assert.Contains(UnityEngine.Object.FindObjectsOfType<PopupSetting>(), p => p.gameObject.activeInHierarchy);

			// BGM off: stored and the music stops; on again: the lobby track restarts.
			Assert.True(BgmSource.isPlaying);
			Game.Click("btnBgm");
			Assert.Equal(0, PlayerPrefs.GetInt("sound_bgm_on", 1));
			Assert.False(BgmSource.isPlaying);
			AudioSource.playedClips.Clear();
			Game.Click("btnBgm");
			Assert.True(Sound.isBGMOn);
			Assert.Contains("st_bgm_lobby_default", AudioSource.playedClips);

			// SFX off: stored, and a tap plays no sound any more.
			Game.Click("btnSfx");
			Assert.Equal(0, PlayerPrefs.GetInt("sound_sfx_on", 1));
			AudioSource.playedClips.Clear();
			Game.Click("btnSfx");
			Assert.DoesNotContain("st_sfx_common_button_tap", AudioSource.playedClips);
			Assert.True(Sound.isSFXOn);

			// Rename: stored and sent to the server's nickname route.
			Game.Click("btnChangeName");
			Game.Run(0.1f);
			Game.Find<InputField>("tfNameInput").text = "Mira";
			Game.Click("goRenamePopup/btnSave");
			Assert.Equal("Mira", Game.User.basicUserData.name);
			Assert.True(Game.RunUntil(() => Game.Log.Contains("/nickname 200")), Game.Log);
			Assert.Equal("Mira", Game.Find<Text>("tfName").text);
			Assert.Contains("\"name\":\"Mira\"", PlayerPrefsManager.GetString("bud"));

			// Notifications off cancels every scheduled one; on schedules the reminders again.
			Assert.NotEmpty(DeviceNotifications.Scheduled);
			Game.Click("btnNotification");
			Assert.Empty(DeviceNotifications.Scheduled);
			Assert.False(Singleton<LocalPushManager>.Instance.hasPermission);
			Game.Click("btnNotification");
			Assert.NotEmpty(DeviceNotifications.Scheduled);
		}

		/// <summary>Boots, makes the local profile differ from the server's, and boots again to the sync popup.</summary>
		static PopupDataSync BootToDataSync(out int serverCoin)
		{
			Game.Boot();
			Assert.True(Game.RunUntil(() => Game.Log.Contains("/update 200")), Game.Log);
			serverCoin = Game.User.basicUserData.coin;
			Game.User.basicUserData.UpdateForDebugger(500);
			Game.User.basicUserData.SetGIDForDebugger(7);
			Game.Reboot();
			PopupDataSync popup = null;
			Assert.True(Game.RunUntil(() => (popup = Game.Find<PopupDataSync>("PopupDataSync") ?? UnityEngine.Object.FindObjectsOfType<PopupDataSync>().FirstOrDefault(p => p.gameObject.activeInHierarchy)) != null), Game.Log);
			Game.Run(0.1f);
			Assert.DoesNotContain("[Lobby] start", Game.Log);
			return popup;
		}

		[Fact]
		public void DataSyncLoadGameAppliesServerProgress()
		{
			int serverCoin;
			PopupDataSync popup = BootToDataSync(out serverCoin);
			Assert.Equal("7", popup.tfLocalLevel.text);
			Game.Click("btnLoadGame");
			Assert.True(Game.RunUntil(() => Game.Log.Contains("[Lobby] start")), Game.Log);
			Assert.Equal(serverCoin, Game.User.basicUserData.coin);
			Assert.Equal(1, Game.User.basicUserData.gid);
			Assert.Contains("\"coin\":" + serverCoin + ",", PlayerPrefsManager.GetString("bud"));
		}

		[Fact]
		public void DataSyncCancelKeepsLocalProgressAndSendsIt()
		{
			int serverCoin;
			BootToDataSync(out serverCoin);
			string before = Game.Log;
			Game.Click("btnCancel");
			Assert.True(Game.RunUntil(() => Game.Log.Contains("[Lobby] start")), Game.Log);
			Assert.Equal(serverCoin + 500, Game.User.basicUserData.coin);
			Assert.Equal(7, Game.User.basicUserData.gid);
			Assert.True(Game.RunUntil(() => Game.Log.Substring(before.Length).Contains("/update 200")), Game.Log);

			// The server now holds the local values: the next boot shows no sync popup.
			Game.Reboot();
			Assert.True(Game.RunUntil(() => Game.Log.Contains("[Lobby] start")), Game.Log);
			Assert.Null(UnityEngine.Object.FindObjectsOfType<PopupDataSync>().FirstOrDefault(p => p.gameObject.activeInHierarchy));
			Assert.Equal(serverCoin + 500, Game.User.basicUserData.coin);
			Assert.Equal(7, Game.User.basicUserData.gid);
		}

		[Fact]
		public void DataSyncRules_NoPopupWhenNothingDiffers_CloseKeepsLocalWithoutSending()
		{
			// A returning player whose profile matches the server goes straight to the lobby.
			Game.Boot();
			Assert.True(Game.RunUntil(() => Game.Log.Contains("/update 200")), Game.Log);
			Game.Reboot();
			Assert.True(Game.RunUntil(() => Game.Log.Contains("[Lobby] start")), Game.Log);
			Assert.Contains("new member False", Game.Log);
			Assert.Null(UnityEngine.Object.FindObjectsOfType<PopupDataSync>().FirstOrDefault(p => p.gameObject.activeInHierarchy));

			// Closing the popup without a choice keeps the local profile and sends nothing.
			int serverCoin;
			BootToDataSync(out serverCoin);
			string before = Game.Log;
			Game.Click("btnClose");
			Assert.True(Game.RunUntil(() => Game.Log.Contains("[Lobby] start")), Game.Log);
			Assert.Equal(serverCoin + 500, Game.User.basicUserData.coin);
			Assert.DoesNotContain("/update 200", Game.Log.Substring(before.Length));
		}
	}
}
