using System;
using UnityEngine;

namespace DorteRia
{
	/// <summary>
	/// Lives: up to OptionSpecData.max_life, one back every life_time seconds counted from the
	/// epoch second in "life_charge_time", so refills continue while the game is closed. The count
	/// is kept under "life". Unlimited mode runs while BasicUserData.life_time is ahead of now.
	/// UserData.Update drives the refill once Initialize has run.
	/// </summary>
	public class LifeManager : SingletonForGameObject<LifeManager>
	{
		private const string KEY_LIFE = "life";
		private const string KEY_CHARGE_TIME = "life_charge_time";

		public int currentLife;
		public bool isReady;
		public bool isUnlimitedMode;

		private int _chargeStartTime;

		protected override void DorteRiaAwake()
		{
			base.DorteRiaAwake();
			DontDestroyOnLoad(gameObject);
		}

		/// <summary>
		/// Called by DataManager.ParseAll once the option specs and the profile are parsed.
		/// </summary>
		public void Initialize()
		{
			currentLife = PlayerPrefs.GetInt(KEY_LIFE, GetOption().max_life);
			_chargeStartTime = PlayerPrefs.GetInt(KEY_CHARGE_TIME, Utils.GetCurrentTimeSecondFromEpoch());
			isReady = true;
			CheckUnlimitedLife();
			if (!IsFreeChargeMax())
			{
				SetLifeAndRefreshSeconds();
			}
		}

		public bool IsFreeChargeMax()
		{
			return currentLife >= GetOption().max_life;
		}

		public float GetNextChargeSeconds()
		{
			return _chargeStartTime + GetOption().life_time - Utils.GetCurrentTimeSecondFromEpoch();
		}

		/// <summary>
		/// Adds the lives whose time has come (several after a long absence) and moves the charge
		/// clock on by as many life_time periods.
		/// </summary>
		public void SetLifeAndRefreshSeconds()
		{
			int lifeTime = Math.Max(1, GetOption().life_time);
			int charged = (Utils.GetCurrentTimeSecondFromEpoch() - _chargeStartTime) / lifeTime;
			if (charged <= 0)
			{
				return;
			}
			currentLife = Math.Min(GetOption().max_life, currentLife + charged);
			_chargeStartTime += charged * lifeTime;
			Save();
		}

		/// <summary>
		/// Turns unlimited mode on or off by BasicUserData.life_time; turning on fills the lives.
		/// </summary>
		public void CheckUnlimitedLife()
		{
			bool isUnlimited = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.life_time > Utils.GetCurrentTimeSecondFromEpoch();
			if (isUnlimited != isUnlimitedMode)
			{
				Debug.Log(isUnlimited ? "Unlimited life started" : "Unlimited life ended");
			}
			isUnlimitedMode = isUnlimited;
			if (isUnlimitedMode && !IsFreeChargeMax())
			{
				currentLife = GetOption().max_life;
				Save();
			}
		}

		/// <summary>
		/// While lives are full the charge clock stands at now, so a life spent later takes a
		/// whole life_time to come back.
		/// </summary>
		public void SetUnlimitedLifeAndRefreshSeconds()
		{
			_chargeStartTime = Utils.GetCurrentTimeSecondFromEpoch();
		}

		public void Increase(int count)
		{
			currentLife += count;
			Save();
		}

		/// <summary>
		/// A started level costs one life, except in unlimited mode.
		/// </summary>
		public void Decrease()
		{
			CheckUnlimitedLife();
			if (isUnlimitedMode || currentLife <= 0)
			{
				return;
			}
			if (IsFreeChargeMax())
			{
				_chargeStartTime = Utils.GetCurrentTimeSecondFromEpoch();
			}
			currentLife--;
			Save();
		}

		private OptionSpecData GetOption()
		{
			return SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData;
		}

		private void Save()
		{
			PlayerPrefs.SetInt(KEY_LIFE, currentLife);
			PlayerPrefs.SetInt(KEY_CHARGE_TIME, _chargeStartTime);
			PlayerPrefs.Save();
		}
	}
}
