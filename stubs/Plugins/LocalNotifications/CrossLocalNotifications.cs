// Stand-in for Xam.Plugins.Notifier (Plugin.LocalNotifications), which no registry serves
// here: the device's notification service, written to standard output.
using System;

namespace Plugin.LocalNotifications
{
	public static class CrossLocalNotifications
	{
		public static LocalNotifications Current { get; } = new LocalNotifications();
	}

	public class LocalNotifications
	{
		public void Show(string title, string body, int id, DateTime notifyTime)
		{
			Console.WriteLine("Notification " + id + " at " + notifyTime.ToString("yyyy-MM-dd HH:mm") + ": " + title + ": " + body);
		}
	}
}
