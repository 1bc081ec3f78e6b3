/*
 * Opens notice popups directly through Game.Show, sets each one per type, then checks its texts,
 * which buttons are visible and what each tap does. Shown treats a missing or inactive popup as
 * closed, and Tap clicks a button by path under the popup's name. A close callback that counts its
 * calls shows which taps run it.
 */
using System.Linq;
using DorteRia.PlayOn.RunAway.Ingame;
using UnityEngine;
using Xunit;

namespace DorteRia.Tests
{
	public class NoticeTests
	{
		static bool Shown(AbstractPopup popup) { return popup != null && popup.gameObject.activeInHierarchy; }
		static void Tap(AbstractPopup popup, string button) { Game.Click(popup.name + "/" + button); }

		[Fact]
		public void NetworkDisconnectedShowsTextsAndCloseActionPerType()
		{
			Game.Boot();
			int closed = 0;

			var popup = Game.Show<PopupNetworkDisconnected>(E_Resource.PopupNetworkDisconnected);
			// The start-up verify failure hides close; okay closes the popup and runs the callback
			// once.
			popup.Set(() => closed++, PopupNetworkDisconnected.INIT_VERIFY_NET_FAIL, 5);
			Game.Run(1f);
			Assert.Equal("Network Disconnected", popup.tfTitle.text);
			Assert.Equal("Code: 3_5", popup.tfCode.text);
			Assert.False(popup.btnClose.gameObject.activeSelf);
			Tap(popup, "btnOkay");
			Assert.False(Shown(popup));
			Assert.Equal(1, closed);

			popup = Game.Show<PopupNetworkDisconnected>(E_Resource.PopupNetworkDisconnected);
			// This type shows close, and tapping it also runs the callback.
			popup.Set(() => closed++, PopupNetworkDisconnected.FB_VERIFY_FAIL, 9);
			Assert.Equal("Fail to synchronize data with server. Please try again.", popup.tfDescription.text);
			Assert.True(popup.btnClose.gameObject.activeSelf);
			Tap(popup, "btnClose");
			Assert.False(Shown(popup));
			Assert.Equal(2, closed);

			// Config failed at start: close asks the server's config again.
			popup = Game.Show<PopupNetworkDisconnected>(E_Resource.PopupNetworkDisconnected);
			// No callback is given here; the config retry comes from the popup itself.
			popup.Set(null, PopupNetworkDisconnected.INIT_CONFIG_NET_FAIL, 7);
			Assert.Equal("Code: 2_7", popup.tfCode.text);
			// Counts the config answers so far, so the wait below needs exactly one more.
			int configs = Game.Log.Split('\n').Count(l => l.Contains("POST /v1/config 200"));
			Tap(popup, "btnClose");
			Assert.False(Shown(popup));
			Assert.True(Game.RunUntil(() => Game.Log.Split('\n').Count(l => l.Contains("POST /v1/config 200")) == configs + 1));
		}

		[Fact]
		public void PositiveNoticeButtonsActPerType()
		{
			Game.Boot();
			int closed = 0;

			var popup = Game.Show<PopupNoticePositive>(E_Resource.PopupNoticePositive);
			popup.Set(() => closed++, PositiveNoticeType.FACEBOOK_CONNECT);
			Game.Run(1.5f);
			Assert.Equal("Facebook Connected!", popup.tfTitle.text);
			Assert.Equal("Great!", popup.tfOkayButton.text);
			Tap(popup, "btnOkay");
			Assert.False(Shown(popup));
			Assert.Equal(1, closed);

			// A forced update cannot be closed: okay opens the store page and the notice stays.
			popup = Game.Show<PopupNoticePositive>(E_Resource.PopupNoticePositive);
			// A forced update hides close and cancel; okay opens the store link for the first
			// bundle identifier and leaves the popup shown without running the callback.
			popup.Set(() => closed++, PositiveNoticeType.FORCE_UPDATE);
			Game.Run(1.5f);
			Assert.Equal("Update required!", popup.tfTitle.text);
			Assert.False(popup.btnClose.gameObject.activeSelf);
			Assert.False(popup.btnCancel.gameObject.activeSelf);
			Tap(popup, "btnOkay");
			Assert.Equal("market://details?id=" + AppBuilderInfo.bundleIdentifierList[0], Application.openedURLs.Last());
			Assert.True(Shown(popup));
			Assert.Equal(1, closed);

			// Set reuses the shown popup for another type; a normal update can be closed.
			popup.Set(() => closed++, PositiveNoticeType.NORMAL_UPDATE);
			Assert.Equal("Update Notice!", popup.tfTitle.text);
			Tap(popup, "btnClose");
			Assert.False(Shown(popup));
			Assert.Equal(2, closed);
		}

		[Fact]
		public void ItemUnlockedShowsTheItemAndClosesOnClaim()
		{
			Game.Boot();
			bool closed = false;
			var popup = Game.Show<PopupItemUnlocked>(E_Resource.PopupItemUnlocked);
			// Item 22 must light only the fourth of the first four goList entries.
			popup.Set(22, () => closed = true);
			Game.Run(0.6f);
			Assert.Equal("Booster Unlocked!", popup.tfTitle.text);
			Assert.Equal(new[] { false, false, false, true }, popup.goList.Take(4).Select(g => g.activeSelf).ToArray());

			Tap(popup, "btnClaim");
			// Claim makes close non-interactable at once; the popup closes and runs the callback
			// within 0.6 s.
			Assert.False(popup.btnClose.interactable);
			Game.Run(0.6f);
			Assert.True(closed);
			Assert.False(Shown(popup));
		}
	}
}
