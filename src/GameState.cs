using System.Collections.Generic;

namespace DorteRia
{
	/// <summary>
	/// The level being played, set by the lobby when a level starts and read by the in-game popups.
	/// RemainMove and CurrentMove are the moves left; collectTargets the level's clear conditions.
	/// </summary>
	public class GameState : SingletonForGameObject<GameState>
	{
		public int CurrentLevel;
		public int CurrentMove;
		public int RemainMove;
		public int CurrentRewardCoin;
		public int boosterFlag;		// bit i = booster slot i chosen
		public bool isRetryRequested;
		public bool isQuitRequested;
		public List<CollectData> collectTargets = new List<CollectData>();

		protected override void DorteRiaAwake()
		{
			base.DorteRiaAwake();
			DontDestroyOnLoad(gameObject);
		}
	}
}
