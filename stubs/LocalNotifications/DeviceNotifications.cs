// Stand-in for the device's local notifications, plain: records what is scheduled and cancelled. The app counts as
// launched from the notification whose id the environment variable LAUNCH_NOTIFICATION_ID gives; a test may set it too.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace LocalNotifications
{
	public class ScheduledNotification
	{
		public int id;
		public string title;
		public string text;
		public DateTime fireTime;
	}

	public static class DeviceNotifications
	{
		static readonly List<ScheduledNotification> _scheduled = new List<ScheduledNotification>();

		static DeviceNotifications()
		{
			int id;
			if (int.TryParse(Environment.GetEnvironmentVariable("LAUNCH_NOTIFICATION_ID"), out id))
			{
				LaunchedFromNotification = true;
				LaunchNotificationId = id;
			}
		}

		/// <summary>A notification with the same id is replaced.</summary>
		public static void Schedule(int id, string title, string text, DateTime fireTime)
		{
			_scheduled.RemoveAll(n => n.id == id);
			_scheduled.Add(new ScheduledNotification { id = id, title = title, text = text, fireTime = fireTime });
			Console.WriteLine("Notification " + id + " scheduled at " + fireTime.ToString("s", CultureInfo.InvariantCulture) + ": " + title);
		}

		public static void CancelAll()
		{
			_scheduled.Clear();
			Console.WriteLine("Notifications cancelled");
		}

		/// <summary>What is scheduled now, in the order scheduled.</summary>
		public static List<ScheduledNotification> Scheduled { get { return _scheduled; } }

		public static bool LaunchedFromNotification { get; set; }

		public static int LaunchNotificationId { get; set; }
	}
}
