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

		[Fact]
		public void PlayPopupStartsLevelSpendingLifeAndSettingGameState()
		{
			Game.Boot();
			int lives = Life.currentLife;
			Game.Click("btnPlay");
			Game.Run(0.5f);
			Assert.NotNull(Game.Find<PopupGamePlay>("PopupGamePlay"));
			Game.Click("buttonPlay");
			Assert.True(Game.RunUntil(() => Game.Log.Contains("[IngameScene]")), Game.Log);

			Assert.Equal(lives - 1, Life.currentLife);
			Assert.Equal(Game.User.basicUserData.gid, State.CurrentLevel);
			Assert.True(State.CurrentMove > 0);
			Assert.NotEmpty(State.collectTargets);
			Assert.True(SingletonForGameObject<IngameScene>.Instance.gameObject.activeInHierarchy);
		}
	}
}
