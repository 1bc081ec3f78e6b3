using System;
using UnityEngine;
using LocalNotifications;

namespace DorteRia
{
	/// <summary>
	/// Schedules the device's local notifications: lives full, and visit reminders 24 to 168 hours
	/// ahead. The player's on/off choice is kept in PlayerPrefs (on by default).
	/// </summary>
	public class LocalPushManager : Singleton<LocalPushManager>
	{
		private const string PERMISSION_KEY = "lpush";
		private const int VISIT_REMIND_COUNT = 7;

		public bool hasPermission
		{
			get { return PlayerPrefs.GetInt(PERMISSION_KEY, 1) == 1; }
			set { PlayerPrefs.SetInt(PERMISSION_KEY, value ? 1 : 0); }
		}

		public bool hasLaunchedFromPush
		{
			get { return DeviceNotifications.LaunchedFromNotification; }
		}

		public int pushID
		{
			get { return DeviceNotifications.LaunchNotificationId; }
		}

		/// <summary>
		/// Schedules the full-lives notice for when the last missing life is charged: the running
		/// charge plus one life_time for each further missing life. Nothing when lives are full.
		/// </summary>
		public void SetLifeFullLocalPush()
		{
			if (hasPermission == false)
				return;

			LifeManager lifeManager = SingletonForGameObject<LifeManager>.Instance;
			OptionSpecData optionSpec = SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData;

			int missingLife = optionSpec.max_life - lifeManager.currentLife;
			if (missingLife <= 0)
				return;

			double seconds = lifeManager.GetNextChargeSeconds() + (missingLife - 1) * optionSpec.life_time;

			DeviceNotifications.Schedule((int)NotificationID.FullLife,
				GetString(Table_stringtableRow.LOCAL_PUSH_LIFE_FULL_TITLE),
				GetString(Table_stringtableRow.LOCAL_PUSH_LIFE_FULL_CONTENT),
				DateTime.Now.AddSeconds(seconds));
		}

		/// <summary>
		/// Daily24 .. Daily168 at +24 h .. +168 h; their title and content ids come in pairs from
		/// 140002. Scheduling again replaces the earlier ones.
		/// </summary>
		public void SetVisitRemindPush()
		{
			if (hasPermission == false)
				return;

			for (int i = 0; i < VISIT_REMIND_COUNT; i++)
			{
				int titleID = Table_stringtableRow.LOCAL_PUSH_VISIT_REMINDER_TITLE_24 + i * 2;

				DeviceNotifications.Schedule((int)NotificationID.Daily24 + i,
					GetString(titleID),
					GetString(titleID + 1),
					DateTime.Now.AddHours(24 * (i + 1)));
			}
		}

		public void CancelAllLocalPushNotification()
		{
			DeviceNotifications.CancelAll();
		}

		private string GetString(int id_)
		{
			return SingletonForGameObject<TableManager>.Instance.GetstringtableRow(id_).GetLocalString();
		}
	}
}
