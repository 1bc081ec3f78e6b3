/*
 * Checks the game's data layer against the loaded tables: config and localized string lookups, row
 * lookup by id, the starting and restored player profile, error and item-group definitions, life
 * recharge and unlimited life, duplicate-id rejection and script rows per episode. Most tests call
 * Start, which either wipes everything through Game.Fresh or only resets the engine so PlayerPrefs
 * survive. It then loads the tables and parses specs and profile in one synchronous step. Tests
 * see what the game saves by changing data, calling Start(fresh: false) and reading the values
 * back from the rebuilt objects.
 */
using System;
using System.Linq;
using DorteRia;
using UnityEngine;
using Xunit;

namespace DorteRia.Tests
{
	public class DataTests
	{
		/// <summary>
		/// Read through the singleton on every access rather than kept in a field, so a test never
		/// holds a manager from before its own Start call.
		/// </summary>
		static TableManager Tables { get { return SingletonForGameObject<TableManager>.Instance; } }
		static LifeManager Life { get { return SingletonForGameObject<LifeManager>.Instance; } }

		/// <summary>Loads the tables and parses the specs and profile as the Loader does; a restart keeps PlayerPrefs.</summary>
		static void Start(bool fresh = true)
		{
			if (fresh)
				Game.Fresh();
			else
				Engine.Reset();
			// LoadAllData has to run its callback before it returns; if loading finishes later or
			// never, the assert below fails the test at once.
			bool loaded = false;
			Tables.LoadAllData(() => loaded = true);
			Assert.True(loaded);
			// Builds the spec data and user profile that tests later read through GetSpecData and
			// Game.User.
			SingletonForGameObject<DataManager>.Instance.ParseAll();
		}

		[Fact]
		public void TablesLoadAndLookUpRowsAndLocalizedStrings()
		{
			Start();

			Assert.True(Tables.isLoadComplete);
			Assert.Equal(300, Tables.GetconfigRow(Table_configRow.INITIAL_COIN).value);
			Assert.Equal(1800, Tables.GetconfigRow(Table_configRow.LIFE_CHARGE_TIME).value);
			Assert.Equal("OK", Tables.GetstringtableRow(Table_stringtableRow.OK).GetLocalString());
			Assert.Equal("Cancel", Tables.GetstringtableRow(Table_stringtableRow.CANCEL).GetLocalString());
			Table_furnitureRow furniture = Tables.GetAllfurnitureRow()[0];
			// Assert.Same shows that looking a row up by id gives back the very row object held in
			// the all-rows array.
			Assert.Same(furniture, Tables.GetfurnitureRow(furniture.id));
			Table_shopRow shop = Tables.GetAllshopRow()[0];
			Assert.Same(shop, Tables.GetshopRow(shop.id));
			// This five is also the life count the life test expects right after Start.
			Assert.Equal(5, SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.max_life);
		}

		[Fact]
		public void NewProfileGetsInitialCoinsAndJewelsAndSavedOneIsRestored()
		{
			Start();
			int coins = Tables.GetconfigRow(Table_configRow.INITIAL_COIN).value, jewels = Tables.GetconfigRow(Table_configRow.INITIAL_JEWEL).value;
			// Precondition for the arithmetic below: spending 120 coins must leave a positive
			// balance, and the jewel count must start above zero.
			Assert.True(coins > 120 && jewels > 0);
			BasicUserData profile = Game.User.basicUserData;
			Assert.Equal(coins, profile.coin);
			Assert.Equal(jewels, profile.credit);

			// These change only the in-memory profile; the restart builds a new profile object, so
			// matching values afterwards show that both calls saved their results.
			profile.UpdateForBuyFurniture(120);
			profile.EarnJewel(5, false);
			Start(fresh: false);

			Assert.NotSame(profile, Game.User.basicUserData);
			// With INITIAL_COIN at 300, as the first test asserts, the restored balance is 180.
			Assert.Equal(coins - 120, Game.User.basicUserData.coin);
			Assert.Equal(jewels + 5, Game.User.basicUserData.credit);
		}

		[Fact]
		public void ErrorMessagesAndItemGroupsAndUnlocks()
		{
			// Messages take the form "***[errorCode N] text"; the unknown code 7 still gets a
			// message, "unregistered error", instead of failing.
			Assert.Equal("***[errorCode 1012] double order", ErrorDefinition.GetErrorMsg(ErrorDefinition.ERROR_JEWEL_DOUBLE_ORDER));
			Assert.Equal("***[errorCode 401] wrong access token", ErrorDefinition.GetErrorMsg(ErrorDefinition.ERROR_WRONG_ACCESS_TOKEN));
			Assert.Equal("***[errorCode 7] unregistered error", ErrorDefinition.GetErrorMsg(7));

			Assert.Equal(ItemDefinition.ITEM_GROUP_INGAME_ITEM, ItemDefinition.GetGroupIDByItemIDX(ItemDefinition.ITEM_IDX_CROSS_HAMMER));
			Assert.Equal(ItemDefinition.ITEM_GROUP_BOOSTER_ITEM, ItemDefinition.GetGroupIDByItemIDX(ItemDefinition.ITEM_IDX_BOOSTER_PACK_TV));
			Assert.Equal(ItemDefinition.ITEM_GROUP_TIMELIMIT_ITEM, ItemDefinition.GetGroupIDByItemIDX(ItemDefinition.ITEM_IDX_UNLIMITED_LIFE));
			Assert.Equal(ItemDefinition.ITEM_GROUP_MOVE, ItemDefinition.GetGroupIDByItemIDX(ItemDefinition.ITEM_IDX_FIVE_MOVE));
			Assert.Equal(ItemDefinition.ITEM_GROUP_LIFE, ItemDefinition.GetGroupIDByItemIDX(ItemDefinition.ITEM_IDX_LIFE));
			// An index with no group, such as 99, maps to -1.
			Assert.Equal(-1, ItemDefinition.GetGroupIDByItemIDX(99));

			// Levels 10, 13, 15, 19 and 20 unlock the boosters and hammers; every unlock has a group.
			int[] unlocked = Enumerable.Range(1, 60).Select(ItemDefinition.GetUnlockItemIDX).Where(i => i != 0).ToArray();
			// Levels in ascending order give 10 → 21, 13 → 11, 15 → 22, 19 → 12 and 20 → 23;
			// levels without an unlock return 0 and are filtered out.
			Assert.Equal(new[] { 21, 11, 22, 12, 23 }, unlocked);
			Assert.All(unlocked, i => Assert.NotEqual(-1, ItemDefinition.GetGroupIDByItemIDX(i)));
		}

		[Fact]
		public void SpentLifeComesBackAfterLifeTimeAndUnlimitedLifeRunsOut()
		{
			Start();
			Assert.Equal(5, Life.currentLife);
			Life.Decrease();
			Assert.Equal(4, Life.currentLife);

			Start(fresh: false);
			// The spent life survives the restart because the count is kept in PlayerPrefs.
			Assert.Equal(4, Life.currentLife);
			// Back-dates the saved charge time by one full charge period plus two seconds (1800 +
			// 2 with these tables), so the next load finds an interval elapsed and restores the
			// life.
			PlayerPrefs.SetInt("life_charge_time", Utils.GetCurrentTimeSecondFromEpoch() - Tables.GetconfigRow(Table_configRow.LIFE_CHARGE_TIME).value - 2);
			Start(fresh: false);
			Assert.Equal(5, Life.currentLife);

			Game.User.basicUserData.AddUnlimitedLife(60);
			Life.Decrease();
			Assert.True(Life.isUnlimitedMode);
			// While unlimited mode is on, Decrease leaves the count at five.
			Assert.Equal(5, Life.currentLife);

			// Moves the unlimited end one second into the past; Game.Run then gives the manager
			// frames in which to notice the expiry.
			Game.User.basicUserData.life_time = Utils.GetCurrentTimeSecondFromEpoch() - 1;
			Game.Run(0.2f);
			Assert.False(Life.isUnlimitedMode);
			Assert.Contains("Unlimited life ended", Game.Log);
			Life.Decrease();
			Assert.Equal(4, Life.currentLife);
		}

		[Fact]
		public void DuplicateTableIdThrowsAndMissingRowsLogUnlessEmptyId()
		{
			Start();
			// The EMPTY id returns null without logging, whereas a real missing id such as 999
			// logs its id.
			Assert.Null(Tables.GetconfigRow(TableManager.EMPTY));
			Assert.DoesNotContain("Table_config is null", Game.Log);
			Assert.Null(Tables.GetconfigRow(999));
			Assert.Contains("Table_config is null [ id = 999", Game.Log);

			// Two rows share id 7. JsonUtility parses them without complaint, and the clash only
			// shows up in Reflection, which both logs and throws.
			var config = JsonUtility.FromJson<Table_config>("{\"listconfigRow\":[{\"id\":7,\"value\":5},{\"id\":7,\"value\":9}]}");
			Exception e = Assert.ThrowsAny<Exception>(() => config.Reflection());
			Assert.Contains("same id = 7", e.Message);
			Assert.Contains("[configRow] class have same id = 7", Game.Log);
		}

		[Fact]
		public void ShippedScriptRangesAreSortedSoEachEpisodeGetsAllItsLines()
		{
			Start();
			Table_scriptRow[] rows = Tables.GetAllscriptRow();
			// Integer division by 100 gives the episode, e.g. range 305 → episode 3.
			foreach (int episode in rows.Select(r => r.range / 100).Distinct())
			{
				// The per-episode lookup has to return every row of that episode; a missing row
				// would make the counts differ.
				Assert.Equal(rows.Count(r => r.range / 100 == episode), Tables.Getscript().GetAllScriptByEpisode(episode).Count);
				EpisodeScript script = SingletonForGameObject<DataManager>.Instance.GetSpecData().scriptSpecData.GetEpisodeScript(episode);
				Assert.NotEmpty(script.startScriptList);
				Assert.NotEmpty(script.endScriptList);
			}

		}
	}
}
