/*
 * Holds the player's stored state objects and drives their per-frame updates. ParseData loads the
 * basic data from PlayerPrefs or creates it on a first run, then builds trailer and item data, and
 * sets the static FOCUSED_EPISODE shared with BasicUserData. Update first advances lives through
 * LifeManager, then updates item and basic data. Spec version data is created once from a server
 * list through ParseSpecVersionData.
 */
using UnityEngine;
using System;

namespace DorteRia
{
	[Serializable]
	public class UserData
	{
		/// <summary>
		/// Static and shared: BasicUserData also writes it on episode clears and server syncs.
		/// </summary>
		public static int FOCUSED_EPISODE = 1;
		private BasicUserData _basicUserData;

		private TrailerUserData _trailerUserData;

		private ItemUserData _itemUserData;

		private SpecVersionUserData _specVersionUserData;

		public UserData()
		{
		}

        public void ParseData()
		{
            ParseBasicUserData();
			ParseTrailerUserData();
			ParseItemUserData();
			// Needs the basic data parsed above; lobbyEpisode clamps the episode to max_episode.
			FOCUSED_EPISODE = _basicUserData.lobbyEpisode;
		}

		public void Update(float deltaTime_)
		{
			// Lives are processed only once LifeManager is ready: with free charges full, the
			// unlimited life state is checked; otherwise a life is granted once the next charge
			// time reaches 0.
			if (SingletonForGameObject<LifeManager>.Instance.isReady)
			{
				if (SingletonForGameObject<LifeManager>.Instance.IsFreeChargeMax())
				{
					SingletonForGameObject<LifeManager>.Instance.CheckUnlimitedLife();
					SingletonForGameObject<LifeManager>.Instance.SetUnlimitedLifeAndRefreshSeconds();	
				}
				else if (SingletonForGameObject<LifeManager>.Instance.GetNextChargeSeconds() <= 0)
				{
					SingletonForGameObject<LifeManager>.Instance.SetLifeAndRefreshSeconds();
				}
			}

			// The null checks cover calls made before ParseData has run.
			if (_itemUserData != null)
			{
				_itemUserData.Update();
			}

			if (_basicUserData != null)
			{
				_basicUserData.Update(deltaTime_);
			}
		}

		public void ParseSpecVersionData(SpecVersionParamData[] specList_)
		{
			// Later calls are ignored; server versions are refreshed through
			// SpecVersionUserData.UpdateServerVersionData instead.
			if (_specVersionUserData != null)
			{
				return;
			}

			_specVersionUserData = new SpecVersionUserData();
			_specVersionUserData.ParseData(specList_);
		}

		public SpecVersionUserData specVersionUserData
		{
			get { return _specVersionUserData; }
		}

		private void ParseItemUserData()
		{
			_itemUserData = new ItemUserData();
			_itemUserData.ParseData();
		}

        public ItemUserData itemUserData
		{
			get { return _itemUserData; }
		}

		private void ParseTrailerUserData()
		{
			_trailerUserData = new TrailerUserData();
			_trailerUserData.ParseData();
		}

		public TrailerUserData trailerUserData
		{
			get { return _trailerUserData; }
		}

		private void ParseBasicUserData()
		{
			string stringData = string.Empty;

            if (PlayerPrefsManager.HasKey("bud"))
			{
                stringData = PlayerPrefsManager.GetString("bud");
				_basicUserData = JsonUtility.FromJson<BasicUserData>(stringData);
				// Read before UpdateDateData, which overwrites session_end_time with the current
				// time.
				AppEventUtil.LAST_SESSION_END_TIME = _basicUserData.session_end_time;
				_basicUserData.UpdateDateData();
			}
			else
			{
				_basicUserData = new BasicUserData();
                _basicUserData.coin = SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.initial_coin;
                // Initial jewels go through EarnJewel, so the SetCredit transform applies, and
                // that call saves as well.
                _basicUserData.EarnJewel(SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.initial_jewel, false);
				_basicUserData.reg_date = Utils.GetCurrentTimeSecondFromEpoch();
                _basicUserData.UpdateDateData();

				stringData = JsonUtility.ToJson(_basicUserData);
                PlayerPrefsManager.SetString("bud", stringData);
                PlayerPrefs.Save();
			}
		}

        public BasicUserData basicUserData
		{
			get { return _basicUserData; }
		}
	}
}
