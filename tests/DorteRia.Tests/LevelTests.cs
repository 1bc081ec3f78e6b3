/*
 * Drives level play through the real UI from a booted lobby: the play popup and boosters, the
 * retry board after a failure, the quit popup, level clear with rewards and server sync, buying
 * moves, unlimited life from episode completion, the review prompt and tutorial pages. Controls
 * are found by name or path and pressed with Game.Click, and time moves on with Game.Run. Tests
 * wait for log lines such as "[IngameScene]" and "[Lobby] start" with Game.RunUntil. Many checks
 * compare against a log snapshot taken before an action, through Game.Since, so lines logged
 * earlier in a test cannot satisfy them.
 */
using System;
using DorteRia;
using DorteRia.PlayOn.RunAway.Ingame;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace DorteRia.Tests
{
	public class LevelTests
	{
		static LifeManager Life { get { return SingletonForGameObject<LifeManager>.Instance; } }
		static GameState State { get { return SingletonForGameObject<GameState>.Instance; } }
		static IngameScene Scene { get { return SingletonForGameObject<IngameScene>.Instance; } }
		static ItemUserData Items { get { return Game.User.itemUserData; } }
		/// <summary>
		/// The owned count of an item index, e.g. Count(21) for the booster in slot 0.
		/// </summary>
		static int Count(int idx) { return Items.GetItemUserDatatSpecByIDX(idx).item_cnt; }
		/// <summary>
		/// Current Unix time in seconds, to compare with unlimited-life end times.
		/// </summary>
		static int Now { get { return (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds; } }

		/// <summary>
		/// Returns the first active match, whereas Game.Find returns the last; null means nothing
		/// of that type is on screen.
		/// </summary>
		static T Shown<T>() where T : Component
		{
			foreach (T c in UnityEngine.Object.FindObjectsOfType<T>())
				if (c.gameObject.activeInHierarchy) return c;
			return null;
		}

		static void OpenPlayPopup()
		{
			Game.Click("btnPlay");
			Game.Run(0.5f);
			Assert.NotNull(Shown<PopupGamePlay>());
		}

		/// <summary>Plays the next level from the lobby and waits until its start slide has passed.</summary>
		static void PlayLevel()
		{
			// The snapshot means a "[IngameScene]" line from a previous level cannot end the wait
			// early.
			string before = Game.Log;
			OpenPlayPopup();
			Game.Click("buttonPlay");
			Assert.True(Game.RunUntil(() => Game.Since(before).Contains("[IngameScene]")), Game.Log);
		}

		static bool BackInLobby(string before)
		{
			return Game.RunUntil(() => Game.Since(before).Contains("[Lobby] start"));
		}

		// Job 9
		[Fact]
		public void PlayPopupStartsLevelSpendingLifeAndSettingGameState()
		{
			Game.Boot();
			int lives = Life.currentLife;
			OpenPlayPopup();
			Game.Click("buttonPlay");
			Assert.True(Game.RunUntil(() => Game.Log.Contains("[IngameScene]")), Game.Log);

			// The life is spent both in memory and in the saved "life" preference.
			Assert.Equal(lives - 1, Life.currentLife);
			Assert.Equal(lives - 1, PlayerPrefs.GetInt("life"));
			Assert.Equal(Game.User.basicUserData.gid, State.CurrentLevel);
			// Level 1 starts with 27 moves and a single collect target of 13.
			Assert.Equal(27, State.CurrentMove);    // level 1's move_cnt
			Assert.Single(State.collectTargets);
			Assert.Equal(13, State.collectTargets[0].targetcount);
			Assert.True(SingletonForGameObject<IngameScene>.Instance.gameObject.activeInHierarchy);
			Assert.False(SingletonForGameObject<Lobby>.Instance.gameObject.activeInHierarchy);
		}

		[Fact]
		public void PlayPopupCancelOrNoLifeStartsNothingAndPastTheLastLevelTheLastIsPlayed()
		{
			Game.Boot();
			int lives = Life.currentLife;
			OpenPlayPopup();
			Game.Click("buttonCancel");
			Game.Run(1f);
			Assert.Null(Shown<PopupGamePlay>());
			Assert.Equal(lives, Life.currentLife);
			// Cancel spends no life and logs no level start.
			Assert.DoesNotContain("[Lobby] level", Game.Log);

			// With no lives, the play button opens the life shop instead of the play popup.
			Life.currentLife = 0;
			Game.Click("btnPlay");
			Game.Run(0.5f);
			Assert.NotNull(Shown<PopupLifeShop>());
			Assert.Null(Shown<PopupGamePlay>());

			// A second boot starts clean for the past-the-last-level case.
			Game.Boot();
			int max = SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.max_level;
			Game.User.basicUserData.SetGIDForDebugger(max + 1);
			OpenPlayPopup();
			// With gid past max_level the popup is titled "Max Level", and playing starts
			// max_level itself.
			Assert.Equal("Max Level", Shown<PopupGamePlay>().txtTitle.text);
			Game.Click("buttonPlay");
			Assert.True(Game.RunUntil(() => Game.Log.Contains("[IngameScene]")), Game.Log);
			Assert.Equal(max, State.CurrentLevel);
		}

		[Fact]
		public void ChosenBoosterIsSpentAtLevelStartAndCountsNeverGoBelowZero()
		{
			Game.Boot();
			Game.User.basicUserData.SetGIDForDebugger(15);    // level 15 allows boosters 0 and 1
			Items.OnGetItem(21, 2);
			int lives = Life.currentLife;
			OpenPlayPopup();
			// Choosing booster slot 0 sets flag bit 0, so boosterFlag is 1 and one of the two
			// boosters is spent.
			Game.Click("goBoosterIcon0/btnItem");
			Game.Click("buttonPlay");
			Assert.True(Game.RunUntil(() => Game.Log.Contains("[IngameScene]")), Game.Log);
			Assert.Equal(1, State.boosterFlag);
			Assert.Equal(1, Count(21));
			Assert.Equal(lives - 1, Life.currentLife);

			// A booster with no stock chosen anyway (flag bit 1) stays at zero.
			Assert.Equal(0, Count(22));
			// Flag 2 picks slot 1 (item 22), which has no stock; its count stays at zero, and item
			// 21 is untouched because bit 0 is clear.
			SingletonForGameObject<Lobby>.Instance.GameStart(2);
			Assert.Equal(0, Count(22));
			Assert.Equal(1, Count(21));

			// Unlimited mode spends no life.
			Items.AddUnlimitedLifeCount(600);
			lives = Life.currentLife;
			// GameStart2 starts level 3 directly; with 600 s of unlimited life added, the life
			// count does not change.
			SingletonForGameObject<Lobby>.Instance.GameStart2(3);
			Assert.Equal(lives, Life.currentLife);
			Assert.Equal(3, State.CurrentLevel);
		}

		[Fact]
		public void BoosterWithoutStockOpensTheShopOnceWhenThePlayPopupIsShownAgain()
		{
			Game.Boot();
			Game.User.basicUserData.SetGIDForDebugger(15);
			OpenPlayPopup();
			// The popup is shown, closed and shown again first, because the shop-once behaviour
			// concerns a repeated showing.
			Game.Click("buttonCancel");
			Game.Run(1f);
			OpenPlayPopup();
			AudioSource.playedClips.Clear();
			Game.Click("goBoosterIcon0/btnItem");
			Game.Run(1f);
			Assert.NotNull(Shown<PopupItemShop>());
			// Each sound playing exactly once shows the booster tap opened a single shop.
			Assert.Single(AudioSource.playedClips, "st_sfx_common_button_tap");
			Assert.Single(AudioSource.playedClips, "st_sfx_common_pop_in");
		}

		/// <summary>
		/// Sets level 15 so both booster slots are available, shows the fail popup with the given
		/// close action and returns its retry board.
		/// </summary>
		static GameRetryBoard ShowFail(Action onClose)
		{
			Game.User.basicUserData.SetGIDForDebugger(15);
			Game.Show<PopupGameFail>(E_Resource.PopupGameFail).Set(onClose);
			Game.Run(1f);
			GameRetryBoard board = Shown<GameRetryBoard>();
			Assert.NotNull(board);
			return board;
		}

		// Job 10
		[Fact]
		public void RetryBoardRetryRequestsRetryWithChosenBoosters()
		{
			Game.Boot();
			Items.OnGetItem(22, 1);
			bool closed = false;
			ShowFail(() => closed = true);
			Assert.Contains("LEVEL_FAILED", Game.Log);
			Game.Click("goBoosterIcon1/btnItem");
			Game.Click("buttonPlay");
			Assert.True(State.isRetryRequested);
			// Slot 1 maps to flag bit 1, so the flag is 2.
			Assert.Equal(2, State.boosterFlag);
			Game.Run(2f);
			Assert.True(closed);
			Assert.Null(Shown<PopupGameFail>());
			// The board only asks: the booster is spent when the level starts again.
			Assert.Equal(1, Count(22));
		}

		[Fact]
		public void RetryBoardOpensItemShopForBoosterWithoutStockAndCancelDoesNotRetry()
		{
			Game.Boot();
			bool closed = false;
			ShowFail(() => closed = true);
			Game.Click("goBoosterIcon0/btnItem");
			Game.Run(0.5f);
			Assert.NotNull(Shown<PopupItemShop>());
			// Tapping a booster with no stock opens the shop and leaves the count at zero.
			Assert.Equal(0, Count(21));

			// Boots again so the cancel case starts without the shop open.
			Game.Boot();
			ShowFail(() => closed = true);
			Game.Click("buttonCancel");
			Game.Run(2f);
			Assert.True(closed);
			Assert.False(State.isRetryRequested);
		}

		// Job 11
		[Fact]
		public void QuitOnTheBoardQuitsToTheLobbyWithTheLifeSpentAndCloseGoesOn()
		{
			Game.Boot();
			int lives = Life.currentLife;
			PlayLevel();
			string before = Game.Log;
			Scene.OnQuit();
			Game.Run(0.5f);
			Game.Click("btnClose");
			Game.Run(1f);
			Assert.False(State.isQuitRequested);
			// A new "[IngameScene] level 1" line after the snapshot shows the level carrying on
			// after Close.
			Assert.Contains("[IngameScene] level 1", Game.Since(before));
			Assert.True(Scene.gameObject.activeInHierarchy);

			Scene.OnQuit();
			Game.Run(0.5f);
			Game.Click("btnQuit");
			Assert.True(BackInLobby(before), Game.Log);
			Assert.Contains("Player Did Quit", Game.Log);
			// Quitting spends nothing more, so the count is still one below the starting value.
			Assert.Equal(lives - 1, Life.currentLife);    // the life went when the level started
			Assert.False(Scene.gameObject.activeInHierarchy);

			// A second level's quit popup is made afresh and opens visible.
			PlayLevel();
			Scene.OnQuit();
			Game.Run(0.5f);
			// Alpha 1 means the new popup's slide panel is fully visible.
			Assert.Equal(1f, Shown<PopupGameQuit>().slidePanel.GetComponent<CanvasGroup>().alpha);
		}

		[Fact]
		public void LastLifeQuitReportsNoMoreLives()
		{
			Game.Boot();
			// Starts level 1 directly and forces lives to zero, so quitting reports that no lives
			// remain.
			SingletonForGameObject<Lobby>.Instance.GameStart2(1);
			Life.currentLife = 0;
			Game.Show<PopupGameQuit>(E_Resource.PopupGameQuit).Set(null);
			Game.Run(0.5f);
			Game.Click("btnQuit");
			Assert.Contains("LIFE_NO_MORE_LIVES", Game.Log);
		}

		// Jobs 12 and 16
		[Fact]
		public void ClearedLevelPlaysCompleteSlideAndRewardThenLobbyAndServerHaveNewCoinsAndLevel()
		{
			Game.Boot();
			PlayLevel();
			// Level 1 rewards 300 coins.
			Assert.Equal(300, State.CurrentRewardCoin);
			int coin = Game.User.basicUserData.coin;
			string before = Game.Log;
			Scene.OnLevelCleared(7);
			Game.Run(0.1f);
			Assert.Equal("300", Shown<PopupLevelCompleteSlide>().tfCoin.text);
			Assert.True(Game.RunUntil(() => Shown<PopupLevelReward>() != null, 10f));
			PopupLevelReward reward = Shown<PopupLevelReward>();
			Game.Run(0.1f);
			Assert.Equal("300", reward.tfCoinAmount.text);
			// The coin bar starts at the old balance and has counted up to the new one by the time
			// the lobby starts.
			Assert.Equal(coin.ToString(), reward.uiTopCoinBar.tfValue.text);
			Assert.True(BackInLobby(before), Game.Log);
			Assert.Equal((coin + 300).ToString(), reward.uiTopCoinBar.tfValue.text);

			Assert.Equal(coin + 300, Game.User.basicUserData.coin);
			// Clearing advances gid to 2, which the lobby's play button shows as "Scene #2".
			Assert.Equal(2, Game.User.basicUserData.gid);
			Assert.Equal((coin + 300).ToString(), Game.Find<Text>("LobbyUIManager/uiTopCoinBar/tfValue").text);
			Assert.Equal("Scene #2", Game.Find<Text>("uiBottomPlayBtn/tfLevel").text);
			Assert.Contains("LEVEL_CLEARED value=1 {LEVEL_NUMBER=1", Game.Log);
			Assert.Contains("IS_CLEARED=YES", Game.Log);
			// Waits for the server to answer the game-end request before reading the user back
			// from it.
			Assert.True(Game.RunUntil(() => Game.Log.Contains("/game/end 200")), Game.Log);
			UserGetRes server = ShopTests.ServerUser();
			Assert.Equal(2, server.user.level);
			Assert.Equal(coin + 300, server.user.coin);

			// The next level gets its start slide again.
			PlayLevel();
			Assert.Equal(2, State.CurrentLevel);
		}

		[Fact]
		public void OutOfMovesBoughtMovesGoOnOnceAndGivingUpRetriesWithBoostersOrReturnsToLobby()
		{
			Game.Boot();
			Game.User.basicUserData.SetGIDForDebugger(15);    // level 15 allows boosters 0 and 1
			// 100 jewels fund the bought moves.
			Game.User.basicUserData.UpdateJewel(100);
			Items.OnGetItem(21, 1);
			int lives = Life.currentLife;
			PlayLevel();
			string before = Game.Log;
			Scene.OnOutOfMoves();
			Game.Run(1.5f);
			Game.Click("btnAddMoves");
			Game.Run(1.5f);
			Assert.Equal(5, State.CurrentMove);
			// Exactly one "5 moves" line shows the purchase was applied once.
			Assert.Single(Game.Since(before).Split('\n'), l => l.Contains("[IngameScene] level 15: 5 moves"));

			Scene.OnOutOfMoves();
			Game.Run(1.5f);
			// The second time out of moves the player declines, which leads to the retry board.
			Game.Click("PopupIngameOutOfMoves(Clone)/btnClose");
			// A quick second tap during the close animation, taken only by an interactable button.
			Button cancel = Game.Find<Button>("PopupIngameOutOfMoves(Clone)/btnClose");
			if (cancel.interactable)
				cancel.onClick.Invoke();
			Game.Run(1.5f);
			// One board and one "Game Over" life entry prove the extra tap did not fail the level
			// twice.
			Assert.Single(UnityEngine.Object.FindObjectsOfType<GameRetryBoard>());
			Assert.Single(Game.Since(before).Split('\n'), l => l.Contains("[AppEvent] LIFE_SPENT") && l.Contains("Game Over"));
			Game.Click("GameRetryBoard(Clone)/goBoosterIcon0/btnItem");
			Game.Click("GameRetryBoard(Clone)/buttonPlay");
			// The retry restarts level 15 with its 29 moves and booster flag 1, spending a second
			// life and the last item 21.
			Assert.True(Game.RunUntil(() => Game.Since(before).Contains("[IngameScene] level 15: 29 moves")), Game.Log);
			Assert.Contains("[Lobby] level 15 start, boosters 1", Game.Log);
			Assert.Equal(lives - 2, Life.currentLife);
			Assert.Equal(0, Count(21));

			before = Game.Log;
			Scene.OnOutOfMoves();
			Game.Run(1.5f);
			Game.Click("PopupIngameOutOfMoves(Clone)/btnClose");
			Game.Run(1.5f);
			Game.Click("GameRetryBoard(Clone)/buttonCancel");
			Assert.True(BackInLobby(before), Game.Log);
			// Cancelling on the board returns to the lobby without starting a level.
			Assert.DoesNotContain("[Lobby] level", Game.Since(before));
		}

		// Job 13
		[Fact]
		public void EpisodeCompleteContinueGivesSixtyMinutesOfUnlimitedLife()
		{
			Game.Boot();
			// Spending a life first makes the refill to max_life visible.
			Life.Decrease();
			bool closed = false;
			PopupEpisodeComplete popup = Game.Show<PopupEpisodeComplete>(E_Resource.PopupEpisodeComplete);
			popup.Set(() => closed = true);
			// The opening box is drawn above the character.
			Assert.True(Game.RunUntil(() => popup.skAniReward.gameObject.activeSelf, 10f));
			Assert.True(popup.skAniReward.GetComponent<MeshRenderer>().sortingOrder > popup.goActressContainer.transform.GetChild(0).GetComponent<MeshRenderer>().sortingOrder);
			Assert.True(Game.RunUntil(() => Game.Find<Button>("btnContinue") != null, 10f));
			Assert.False(Life.isUnlimitedMode);
			Game.Click("btnContinue");
			Assert.True(closed);
			Assert.True(Life.isUnlimitedMode);
			int end = Game.User.basicUserData.life_time;
			// Sixty minutes is 3600 s; the range allows for seconds that pass during the test.
			Assert.InRange(end - Now, 3590, 3600);
			// The unlimited-life item's count holds the end timestamp.
			Assert.Equal(end, Count(ItemDefinition.ITEM_IDX_UNLIMITED_LIFE));
			Assert.Equal(SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.max_life, Life.currentLife);

			// A second grant while unlimited extends from the current end.
			Game.Run(0.5f);
			Game.Show<PopupEpisodeComplete>(E_Resource.PopupEpisodeComplete).Set(null);
			Assert.True(Game.RunUntil(() => Game.Find<Button>("btnContinue") != null, 10f));
			Game.Click("btnContinue");
			// The second grant adds another 3600 s to the earlier end time.
			Assert.InRange(Game.User.basicUserData.life_time - end, 3600, 3610);
		}

		// Job 15
		[Fact]
		public void ReviewPopupReviewOpensStoreAndSavesAnswer()
		{
			Game.Boot();
			bool closed = false;
			Game.Show<PopupReviewUs>(E_Resource.PopupReviewUs).Set(() => closed = true);
			Game.Run(1.5f);
			Game.Click("btnReview");
			// Review opens the store page for the first bundle identifier and saves REFUSE_REVIEW
			// under "raa".
			Assert.Contains("market://details?id=" + AppBuilderInfo.bundleIdentifierList[0], Application.openedURLs);
			Game.Run(2f);
			Assert.True(closed);
			Assert.Equal(PopupReviewUs.REFUSE_REVIEW, PlayerPrefs.GetInt("raa"));
			Assert.Contains("REVIEW_POPUP_OK", Game.Log);
		}

		[Fact]
		public void ReviewPopupLaterSavesTryAgainWithoutOpeningStore()
		{
			Game.Boot();
			Game.Show<PopupReviewUs>(E_Resource.PopupReviewUs).Set(null);
			Game.Run(1.5f);
			Game.Click("btnLater");
			Game.Run(1f);
			// Later opens no URL, saves TRY_REVIEW and closes the popup.
			Assert.Empty(Application.openedURLs);
			Assert.Equal(PopupReviewUs.TRY_REVIEW, PlayerPrefs.GetInt("raa"));
			Assert.Null(Shown<PopupReviewUs>());
		}

		// Job 19
		[Fact]
		public void TutorialShowsItsPagesInOrderThenCloses()
		{
			Game.Boot();
			PopupTutorial tutorial = Game.Show<PopupTutorial>(E_Resource.PopupTutorial);
			// Child 1 of the popup holds the page groups: group 1 is used for tutorial 1, and
			// group 0 should be hidden.
			Transform groups = tutorial.transform.GetChild(1);
			Transform other = groups.GetChild(0);
			Transform group = groups.GetChild(1);
			// The pages are made here as Buttons so that Game.Click can press them by name.
			var pages = new GameObject[3];
			for (int i = 0; i < pages.Length; i++)
			{
				pages[i] = new GameObject("tutPage" + i);
				pages[i].AddComponent<Button>();
				pages[i].transform.SetParent(group);
			}
			bool closed = false;
			tutorial.Set(1, () => closed = true);
			Assert.False(other.gameObject.activeSelf);
			// Set(1) hides the other group and shows only the first page.
			Assert.True(pages[0].activeSelf && !pages[1].activeSelf && !pages[2].activeSelf);
			Game.Click("tutPage0");
			Assert.True(!pages[0].activeSelf && pages[1].activeSelf);
			Game.Click("tutPage1");
			Assert.True(pages[2].activeSelf);
			Assert.False(closed);
			// A tap on the last page closes the popup and runs the close action.
			Game.Click("tutPage2");
			Game.Run(0.5f);
			Assert.True(closed);
			Assert.Null(Shown<PopupTutorial>());

			// Shown again, it starts at the first page and one tap turns one page.
			tutorial = Game.Show<PopupTutorial>(E_Resource.PopupTutorial);
			tutorial.Set(1, null);
			Game.Click("tutPage0");
			// After one tap only page 1 is showing, so a reopened tutorial restarts from page 0.
			Assert.True(Shown<PopupTutorial>() != null && pages[1].activeSelf && !pages[2].activeSelf);
		}
	}
}
