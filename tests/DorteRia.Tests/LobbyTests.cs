/*
 * Drives the lobby through the Game harness by tapping objects by name and running simulated time,
 * then checks the log text, the in-memory user data and the saved preference strings. The helpers
 * build on one another: BootToStartDialogue gets past the daily reward and the name board,
 * BootToLobby adds a dialogue skip, and Pick opens a style board and taps a style. The tests cover
 * the first-run name prompt, the start dialogue, buying and restyling furniture with coins,
 * finishing episode 1, app event parameters and the level cheat fields. FinishEpisodeOneToRoadmap
 * is internal so that the roadmap tests start from the same finished state.
 */
using System.Linq;
using DorteRia;
using DorteRia.Doppio;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace DorteRia.Tests
{
	public class LobbyTests
	{
		/// <summary>
		/// Reads the episode from the user's trailer data at each call, so a check sees the
		/// purchases made so far.
		/// </summary>
		static EpisodeTrailerUserData Episode(int id) { return Game.User.trailerUserData.GetEpisodeTrailer(id); }

		/// <summary>Boots, closes the daily reward and the name board and waits until the start dialogue takes taps.</summary>
		static void BootToStartDialogue()
		{
			Game.Boot();
			CloseDailyReward();
			// The name board must come before the dialogue; passing the log as the message prints
			// what happened when the check fails.
			Assert.True(NameAsked(), Game.Log);
			Game.Click("BoardUserName(Clone)/btnClose");
			// The dialogue counts as ready once its text field exists and shows at least one
			// character.
			Assert.True(Game.RunUntil(() => Game.Find<Text>("tfScript") != null && Game.Find<Text>("tfScript").text.Length > 0), Game.Log);
		}

		/// <summary>
		/// Gives the daily reward popup 0.2 s to appear, then taps its close button.
		/// </summary>
		static void CloseDailyReward()
		{
			Game.Run(0.2f);
			Game.Click("btnClose");
		}

		/// <summary>Waits for the name board and a frame more, for it to take taps.</summary>
		static bool NameAsked()
		{
			// Waits at most 5 s for the name input, so false means the board never came in that
			// time.
			bool asked = Game.RunUntil(() => Game.Find<InputField>("tfNameInput") != null, 5f);
			Game.Run(0.1f);
			return asked;
		}

		/// <summary>The lobby with the start dialogue skipped.</summary>
		static void BootToLobby()
		{
			BootToStartDialogue();
			SkipDialogue();
		}

		/// <summary>
		/// The 2.5 s before the tap and the 1.5 s after it give the dialogue time to open and then
		/// to close again.
		/// </summary>
		static void SkipDialogue()
		{
			Game.Run(2.5f);
			Game.Click("btnSkip");
			Game.Run(1.5f);
		}

		/// <summary>Opens a furniture's style board (icon or bought furniture) and picks a style.</summary>
		static void Pick(string furniture, int style)
		{
			Game.Click(furniture);
			Game.Run(0.6f);
			// Style buttons are numbered from zero, so style 2 taps buttonList1.
			Game.Click("buttonList" + (style - 1));
		}

		/// <summary>
		/// Runs three boots on the same saved data: an empty save leaves hasSetName false, so the
		/// prompt comes back; a typed name is logged, shown and sent; after that the prompt no
		/// longer appears.
		/// </summary>
		[Fact]
		public void NewPlayerIsAskedTheirNameBeforeTheStartDialogueUntilOneIsSaved()
		{
			Game.Boot();
			CloseDailyReward();
			Assert.True(NameAsked(), Game.Log);
			Assert.Contains("[AppEvent] USER_NAME_ASKED", Game.Log);
			// Before any save the start dialogue has not begun, so the script manager has logged
			// nothing yet.
			Assert.DoesNotContain("[ScriptManager]", Game.Log);
			Game.Click("btnSave");    // nothing typed: the default name stays
			Assert.True(Game.RunUntil(() => Game.Log.Contains("[ScriptManager]")), Game.Log);
			Assert.DoesNotContain("USER_NAME_INPUT", Game.Log);
			Assert.False(Game.User.basicUserData.hasSetName);

			// Reboot keeps the saved user data, so the unset flag from the first round brings the
			// name board back.
			Game.Reboot();
			Assert.True(Game.RunUntil(() => Game.Log.Contains("[Lobby] start")), Game.Log);
			CloseDailyReward();
			Assert.True(NameAsked(), Game.Log);
			Game.Find<InputField>("tfNameInput").text = "Alice";
			Game.Click("btnSave");
			Assert.Contains("[AppEvent] USER_NAME_INPUT 1 PLAYER_UID=" + AppEventUtil.deviceID + " USER_NAME=Alice", Game.Log);
			Assert.True(Game.RunUntil(() => Game.Find<Text>("uiBoardScript/tfName") != null && Game.Find<Text>("uiBoardScript/tfName").text.Contains("Alice")), Game.Log);
			// The nickname route's 200 answer in the log shows that the name also reached the
			// server.
			Assert.True(Game.RunUntil(() => Game.Log.Contains("/nickname 200")), Game.Log);

			Game.Reboot();
			Assert.True(Game.RunUntil(() => Game.Log.Contains("[Lobby] start")), Game.Log);
			CloseDailyReward();
			// With a saved name the board must stay away for the whole 5 s wait in NameAsked.
			Assert.False(NameAsked());
			Assert.DoesNotContain("USER_NAME_ASKED", Game.Log);
		}

		[Fact]
		public void StartDialogueNextCompletesTypingThenAdvancesAndSkipEndsIt()
		{
			BootToStartDialogue();
			Text line = Game.Find<Text>("tfScript");
			Assert.Contains("FB app event CUTSCENE_START value=1 {CUTSCENE_ID=100", Game.Log);
			// Right after the start the line is still being typed, so it does not yet hold the
			// whole sentence.
			Assert.NotEqual("A new set to decorate!", line.text);

			// The first tap only completes the line being typed; the second tap moves on to the
			// next speaker.
			Game.Click("btnTestNext");
			Assert.Equal("A new set to decorate!", line.text);
			Game.Click("btnTestNext");
			Assert.Contains("Alex", Game.Find<Text>("tfName").text);
			// Stepping through lines does not mark the start as passed; only the skip below does.
			Assert.False(Episode(1).hasPassedStart);

			Game.Click("btnSkip");
			Assert.Contains("FB app event CUTSCENE_SKIPPED value=1 {CUTSCENE_ID=100", Game.Log);
			Assert.Contains("FB app event CUTSCENE_END value=1 {CUTSCENE_ID=100, IS_SKIPPED=YES", Game.Log);
			Assert.True(Episode(1).hasPassedStart);
			// The flag is also saved as JSON under the tud key.
			Assert.Contains("hasPassedStart\":true", PlayerPrefsManager.GetString("tud"));
			Game.Run(1.5f);
			Assert.Null(Game.Find<Button>("btnSkip"));
		}

		[Fact]
		public void DialogueBoardStartedAgainAfterEndSceneTakesOneStepATap()
		{
			BootToLobby();
			UIBoardScript board = SingletonForGameObject<LobbyUIManager>.Instance.uiBoardScript;
			// Ending and restarting the scene by hand checks that the board then moves one line
			// per tap and that one tap does not end cutscene 101.
			board.EndScene();
			board.StartScene(false);
			Pick("SelectIcon_1", 2);
			Game.Click("btnConfirm");
			Assert.True(Game.RunUntil(() => Game.Find<Text>("tfScript") != null && Game.Find<Text>("tfScript").text.Length > 0), Game.Log);

			Game.Click("btnTestNext");
			Assert.Equal("That looks great!", Game.Find<Text>("tfScript").text);
			Assert.DoesNotContain("CUTSCENE_END value=1 {CUTSCENE_ID=101", Game.Log);
		}

		[Fact]
		public void DecoratingBuysWithCoinsChangesStyleAndCancelUndoesPreview()
		{
			BootToLobby();
			int coins = Game.User.basicUserData.coin;

			string before = Game.Log;
			Pick("SelectIcon_1", 2);
			Game.Click("btnConfirm");
			// Furniture 1 costs 60 coins; the later tests charge the same price for its style 1.
			Assert.Equal(coins - 60, Game.User.basicUserData.coin);
			Assert.Equal(2, Episode(1).GetFurnitureType(1));
			Assert.Contains("\"furniture_id\":1,", PlayerPrefsManager.GetString("tud"));
			// Since keeps only log text written after the mark, so an earlier batch call cannot
			// satisfy the check.
			Assert.True(Game.RunUntil(() => Game.Since(before).Contains("/furniture/batch 200")), Game.Log);
			SkipDialogue();

			before = Game.Log;
			// Tapping the bought furniture reopens its style board; a style change on owned
			// furniture costs nothing and logs a change event instead of a purchase.
			Pick("Furniture_1_1", 3);
			Game.Click("btnConfirm");
			Assert.Equal(3, Episode(1).GetFurnitureType(1));
			Assert.Equal(coins - 60, Game.User.basicUserData.coin);
			Assert.Contains("[AppEvent] META_CHANGE_FURNITURE 1 TRAILER_STAGE_NUMBER=1 TRAILER_FURNITURE_ID=1 TRAILER_FRUNITURE_ORDER=3", Game.Since(before));
			Game.Run(0.6f);

			// Picking a style shows a preview in the scene; cancel removes it, leaves furniture 2
			// at type 0 (not bought) and the coins untouched.
			Pick("SelectIcon_2", 1);
			Assert.NotNull(Game.Find<Button>("Furniture_1_2"));
			Game.Click("btnCancle");
			Assert.Null(Game.Find<Button>("Furniture_1_2"));
			Assert.Equal(0, Episode(1).GetFurnitureType(2));
			Assert.Equal(coins - 60, Game.User.basicUserData.coin);
		}

		[Fact]
		public void StyleThumbnailDestroyedIsBuiltAgainWhenAskedAgain()
		{
			BootToLobby();
			ThumbnailFactory factory = new ThumbnailFactory();
			Transform button = SingletonForGameObject<LobbyUIManager>.Instance.uiBoardSelect.buttonList[0].transform;
			factory.SetFurnitureThumbnail(1, 1, 1, button);
			// DisableFurniture with true removes the thumbnail; the 0.1 s run lets the removal
			// take effect before it is asked for again.
			factory.DisableFurniture(1, 1, 1, true);
			Game.Run(0.1f);

			// The second call must build a new active thumbnail under the same button rather than
			// hand back the removed one.
			GameObject thumbnail = factory.SetFurnitureThumbnail(1, 1, 1, button);
			Assert.True(thumbnail != null && thumbnail.activeInHierarchy);
			Assert.Equal(button, thumbnail.transform.parent);
		}

		/// <summary>Buys episode 1's ten furniture and continues from its complete popup to the roadmap.</summary>
		internal static Roadmap FinishEpisodeOneToRoadmap()
		{
			BootToLobby();
			// UpdateForDebugger adds to the balance, as the serverCoin + 500 checks in the sync
			// tests show, giving enough coins for all ten purchases.
			Game.User.basicUserData.UpdateForDebugger(2000);
			for (int id = 1; id <= 9; id++)
			{
				Pick("SelectIcon_" + id, 1);
				Game.Click("btnConfirm");
				SkipDialogue();
			}
			// Nine of the ten are bought, so the episode has not advanced yet.
			Assert.Equal(1, Game.User.basicUserData.episodeID);

			Pick("SelectIcon_10", 1);
			Game.Click("btnConfirm");
			// The tenth purchase leads to the closing cutscene 199 within the 3 s run.
			Game.Run(3f);
			Assert.Contains("CUTSCENE_START value=1 {CUTSCENE_ID=199", Game.Log);
			SkipDialogue();
			Assert.True(Game.RunUntil(() => Game.Find<Button>("btnContinue") != null), Game.Log);
			Game.Click("btnContinue");
			Assert.Equal(2, Game.User.basicUserData.episodeID);
			Assert.Contains("FB app event EPISODE_COMPLETED", Game.Log);
			// A Roadmap named Roadmap or any active Roadmap ends the wait; the active one is
			// returned.
			Assert.True(Game.RunUntil(() => Game.Find<Roadmap>("Roadmap") != null || Object.FindObjectsOfType<Roadmap>().Any(r => r.isActiveAndEnabled)), Game.Log);
			return Object.FindObjectsOfType<Roadmap>().First(r => r.isActiveAndEnabled);
		}

		[Fact]
		public void LastFurnitureFinishesEpisodeToRoadmapAndWatchReturnsToLobby()
		{
			Roadmap roadmap = FinishEpisodeOneToRoadmap();
			// Episode 2's watch button becomes usable only after a wait, and fromClear is set when
			// the roadmap is reached from the complete popup.
			Assert.True(Game.RunUntil(() => Game.Find<Button>("MovieSelectItem_2/btnWatch") != null && Game.Find<Button>("MovieSelectItem_2/btnWatch").interactable), Game.Log);
			Assert.True(roadmap.fromClear);

			string before = Game.Log;
			Game.Click("MovieSelectItem_2/btnWatch");
			Assert.True(Game.RunUntil(() => Game.Since(before).Contains("[Lobby] start")), Game.Log);
			// Watching episode 2 focuses it, and the lobby's trailer then holds episode 2's
			// furniture and its select icons.
			Assert.Equal(2, UserData.FOCUSED_EPISODE);
			Trailer trailer = SingletonForGameObject<TrailerManager>.Instance.currentTrailer;
			Assert.NotNull(trailer.transform.Find("Furniture_2_1"));
			Assert.NotNull(trailer.transform.Find("SelectIcon_1"));
		}

		[Fact]
		public void LevelStartedAndBuyFurnitureAppEventsCarryTheirParameters()
		{
			BootToLobby();
			int coins = Game.User.basicUserData.coin;
			Pick("SelectIcon_1", 2);
			Game.Click("btnConfirm");
			string log = Game.Log;
			// Buying logs a platform event with a braced parameter list as well as an internal
			// AppEvent line.
			Assert.Contains("FB app event META_BUY_FURNITURE value=1 {TRAILER_STAGE_NUMBER=1, TRAILER_FURNITURE_ID=1, TRAILER_FRUNITURE_ORDER=2, TRAILER_FURNITURE_PRICE=60", log);
			// The code joins stage 1, furniture 1 and style 2.
			Assert.Contains("INTERNAL_CODE_OF_FRUNITURE=1_1_2", log);
			Assert.Contains("[AppEvent] META_BUY_FURNITURE 1 TRAILER_STAGE_NUMBER=1 TRAILER_FURNITURE_ID=1 TRAILER_FRUNITURE_ORDER=2 TRAILER_FURNITURE_PRICE=60", log);
			// The balance before the event is the value read before the purchase.
			Assert.Contains("PLAYER_COIN_BALANCE_BEFORE_EVENT=" + coins + " TRAILER_STAGE_PROGRESS=1", log);
			SkipDialogue();

			Game.Click("btnPlay");
			Game.Run(1f);
			Game.Click("buttonPlay");
			Assert.True(Game.RunUntil(() => Game.Log.Contains("[AppEvent] LEVEL_STARTED")), Game.Log);
			log = Game.Log;
			Assert.Contains("FB app event LEVEL_STARTED value=1 {LEVEL_NUMBER=1, LEVEL_FAIL_COUNT_STREAK=0", log);
			// The level event's balance is the one after the 60-coin purchase.
			Assert.Contains("PLAYER_COIN_BALANCE_BEFORE_EVENT=" + (coins - 60), log);
			Assert.Contains("[AppEvent] LEVEL_STARTED 1 LEVEL_NUMBER=1", log);
		}

		[Fact]
		public void LobbyCheatLevelFieldsSetTheLevelAndStartAGame()
		{
			BootToLobby();
			InputField level = Game.Find<InputField>("inputLevel");
			level.text = "12";
			// Setting text does not raise onEndEdit, so the test invokes it as the field would on
			// submit.
			level.onEndEdit.Invoke(level.text);
			Assert.Equal(12, Game.User.basicUserData.gid);
			Assert.Contains("\"gid\":12", PlayerPrefsManager.GetString("bud"));

			InputField start = Game.Find<InputField>("inputLevel2");
			start.text = "5";
			start.onEndEdit.Invoke(start.text);
			// The second field starts level 5 at once without changing the saved gid of 12.
			Assert.Contains("[Lobby] level 5 start", Game.Log);
			Assert.Equal(5, SingletonForGameObject<GameState>.Instance.CurrentLevel);
			Assert.Equal(12, Game.User.basicUserData.gid);
		}

		[Fact]
		public void TooFewCoinsBuysNoFurnitureAndSavesOrSendsNothing()
		{
			BootToLobby();
			// 300 coins at start: after 60 + 70 + 80 + 90 only 0 are left, too few for the fifth (100).
			for (int id = 1; id <= 4; id++)
			{
				Pick("SelectIcon_" + id, 1);
				Game.Click("btnConfirm");
				SkipDialogue();
			}
			Assert.Equal(0, Game.User.basicUserData.coin);
			// A snapshot of the saved trailer data, to show that the refused purchase writes
			// nothing.
			string tud = PlayerPrefsManager.GetString("tud");

			string before = Game.Log;
			Pick("SelectIcon_5", 1);
			Game.Click("btnConfirm");
			Game.Run(1f);
			Assert.Equal(0, Game.User.basicUserData.coin);
			Assert.Equal(0, Episode(1).GetFurnitureType(5));
			Assert.Equal(tud, PlayerPrefsManager.GetString("tud"));
			Assert.Null(Game.Find<Button>("Furniture_1_5"));
			Assert.DoesNotContain("furniture/batch", Game.Since(before));
			Assert.DoesNotContain("META_BUY_FURNITURE", Game.Since(before));
			// The refusal shows only as a log line with the price and the coins owned.
			Assert.Contains("[Lobby] furniture 5 costs 100 coins, 0 owned", Game.Since(before));
		}
	}
}
