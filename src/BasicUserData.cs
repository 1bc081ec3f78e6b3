/*
 * Holds the player's progress, currency, payment and time fields, and writes the whole object as
 * JSON to one PlayerPrefsManager key after most changes. Gameplay events such as level clear,
 * episode clear, purchases and renaming change fields and then call SaveUserData.
 * UpdateWithServerData overwrites every field from a server response. Update is driven with a
 * frame delta and periodically stamps session_end_time. Several methods read max_level or
 * max_episode from DataManager's spec data, and episode changes also write the shared static
 * UserData.FOCUSED_EPISODE.
 */
using System;
using UnityEngine;

namespace DorteRia
{
	public class BasicUserData
	{
		public string name = "NOBODY#!@";
		public int gid = 1;
		public int episodeID = 1;

		public int ca_uid = 0;
		public int coin = 0;
		public int reg_date = 0; // epoch
		public int login_date = 0; // epoch
		/// <summary>
		/// Set to the time of construction, so a new object's unlimited life has already expired
		/// and AddUnlimitedLife will count from the current time.
		/// </summary>
		public int life_time = Utils.GetCurrentTimeSecondFromEpoch();
		public float pay_total = 0;
		public int pay_cnt = 0;
		public int pay_date = 0;
		public int session_end_time;
		public bool hasSetName;

		private int SESSION_END_CHECK_TIME = 600;
		/// <summary>
		/// Seconds accumulated from Update deltas; this is private, so JsonUtility does not persist
		/// it and it restarts at 0 after loading.
		/// </summary>
		private float _sessionCheckTimeElapsed = 0;

		public int credit;

		public void Update(float deltaTime_)
		{
			// Once the total exceeds 600 seconds, the next call resets it and saves a fresh
			// session_end_time; that call's delta is dropped, not carried over. At 60 frames per
			// second this saves about every ten minutes.
			if (_sessionCheckTimeElapsed > SESSION_END_CHECK_TIME)
			{
				_sessionCheckTimeElapsed = 0;
				UpdateSessionDate();
			}
			else
			{
				_sessionCheckTimeElapsed += deltaTime_;
			}
		}

		private void SaveUserData()
		{
			string stringData = JsonUtility.ToJson(this);
            PlayerPrefsManager.SetString("bud", stringData);
			// PlayerPrefs.Save flushes the stored value to disk right away instead of waiting for
			// application exit.
			PlayerPrefs.Save();
		}

		public void UpdateDateData()
		{
			// Both stamps become now, so any code that needs the previous session end must read
			// session_end_time before calling this.
			login_date = Utils.GetCurrentTimeSecondFromEpoch();
			session_end_time = Utils.GetCurrentTimeSecondFromEpoch();
			SaveUserData();
		}

		public void UpdateSessionDate()
		{
			session_end_time = Utils.GetCurrentTimeSecondFromEpoch();
			SaveUserData();
		}

		public void UpdateCAID(int uid)
		{
			ca_uid = uid;
            // ca_uid is also kept under its own PlayerPrefs key, outside the JSON object.
            PlayerPrefs.SetInt("cauid", ca_uid);
			SaveUserData();
		}

        /// <summary>
        /// This method is called for episode clear.
        /// </summary>
        public void UpdateForEpisodeClear()
		{
			episodeID += 1;
            // episodeID keeps growing past max_episode; FOCUSED_EPISODE only follows it while it
            // is in range, and lobbyEpisode clamps it for reading.
            if (episodeID <= SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.max_episode)
			{
                UserData.FOCUSED_EPISODE = episodeID;
			}
			SaveUserData();
		}

		public void AddUnlimitedLife(int addedSeconds_)
		{
			// An expired end time restarts from Utils.GetTargetTimeSecondFromEpoch; a running one
			// is extended, so any time left is kept.
			if(life_time < Utils.GetCurrentTimeSecondFromEpoch())
			{
				life_time = Utils.GetTargetTimeSecondFromEpoch(addedSeconds_);
			}
			else
			{
				life_time += addedSeconds_;
			}

			SaveUserData();
		}

        /// <summary>
        /// This method is called for level clear.
        /// </summary>
        public void UpdateForLevelClear()
        {
			coin += SingletonForGameObject<GameState>.Instance.CurrentRewardCoin;
            // The <= check lets gid reach max_level + 1: with max_level 100, clearing at gid 100
            // sets gid to 101, which CheckPlayable then reports as not playable. Coins are added
            // on every clear.
            if (gid <= SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.max_level)
            {
                gid += 1;
            }
            SaveUserData();
        }

        public void SetGIDForDebugger(int value_)
        {
            gid = value_;
            SaveUserData();
        }

		public void UpdateForDebugger(int value_, bool isCoin = true)
		{
			if (isCoin)
			{
				coin += value_;
			}
			else
			{
				// The jewel path sets credit through UpdateJewel instead of adding value_ to it.
				UpdateJewel(value_);
			}
            SaveUserData();
		}

        public void UpdateForBuyFurniture(int price)
        {
            coin -= price;
            SaveUserData();
        }

		public void UpdateUserName(string name_)
		{
			name = name_;
			hasSetName = true;
			SaveUserData();
		}

		public void ConsumeJewel(int amount)
		{
			// credit - amount goes through SetCredit, so its transform is applied to the result.
			SetCredit(credit - amount);
			SaveUserData();
		}

		public void EarnJewel(int amount, bool isPurchase)
		{
			SetCredit(credit + amount);
			SaveUserData();
		}

        public void UpdateJewel(int amount)
        {
            SetCredit(amount);
            SaveUserData();
        }

		/// <summary>
		/// Unlike the other setters this does not save; these values reach storage with the next
		/// SaveUserData call.
		/// </summary>
		public void UpdatePayInfo(float payTotal_, int payCnt_, int payDate_)
		{
			pay_total = payTotal_;
			pay_cnt = payCnt_;
			pay_date = payDate_;
		}

		private void SetCredit(int value)
		{
			// Every SetCredit path stores (value + creditAddFactor) * creditMulFactor;
			// UpdateWithServerData assigns credit directly and skips this transform.
			credit = (value + GameConfig.creditAddFactor) * GameConfig.creditMulFactor;
		}

		public void UpdateWithServerData(UserGetRes userGet_)
		{
			ca_uid = userGet_.user.uid;
			// An empty server nickname is replaced with a fixed default name.
			name = userGet_.user.nickname.Equals(string.Empty) ? "Jennifer" : userGet_.user.nickname;
			gid = userGet_.user.level;
			episodeID = userGet_.user.stage;
			coin = userGet_.user.coin;
			credit = userGet_.user.jewel;
			life_time = userGet_.user.life_time;
			reg_date = userGet_.user.reg_date;
			login_date = userGet_.user.login_date;
			pay_cnt = userGet_.user.pay_cnt;
			pay_total = userGet_.user.pay_total;
			pay_date = userGet_.user.pay_date;
			// The player counts as named if the server sent a nickname or gid is past 1.
			hasSetName = !userGet_.user.nickname.Equals(string.Empty) || gid > 1;

            // Unlike UpdateForEpisodeClear, an out-of-range episode clamps FOCUSED_EPISODE to
            // max_episode.
            if (episodeID <= SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.max_episode)
            {
                UserData.FOCUSED_EPISODE = episodeID;
            }
            else
            {
                UserData.FOCUSED_EPISODE = SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.max_episode;
            }

			SaveUserData();
		}

		public bool CheckPlayable()
		{
			if(gid > SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.max_level)
			{
				return false;
			}

			return true;
		}

		public bool CheckJewelBuyable(int amount_)
		{
			// Compares against credit as stored, after any SetCredit transform.
			return credit >= amount_;
		}

		/// <summary>
		/// episodeID clamped down to max_episode: episodeID 11 with max_episode 10 gives 10.
		/// </summary>
		public int lobbyEpisode
		{
			get 
			{
				int focusedEpisode = episodeID;
                if (focusedEpisode > SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.max_episode)
				{
                    focusedEpisode = SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.max_episode;
				}

				return focusedEpisode;
			}
		}
    }
}
