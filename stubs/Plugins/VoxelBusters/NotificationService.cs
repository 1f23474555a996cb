// Stand-in for VoxelBusters Cross-Platform Native Plugins: NotificationService (reached through NPBinding). There is no
// push service or notification tray here: registering and scheduling are only logged, scheduled notifications
// never show, and the events (there for the game to subscribe) never fire.
using System;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
	public class NotificationService
	{
		int scheduled;

		public static event Action<CrossPlatformNotification> DidLaunchWithLocalNotificationEvent;
		public static event Action<CrossPlatformNotification> DidLaunchWithRemoteNotificationEvent;
		public static event Action<string, string> DidFinishRegisterForRemoteNotificationEvent;

		public void RegisterNotificationTypes(NotificationType types)
		{
			Debug.Log("Notifications: registered types " + types);
		}

		public void RegisterForRemoteNotifications()
		{
			Debug.Log("Notifications: no push service here");
		}

		public string ScheduleLocalNotification(CrossPlatformNotification notification)
		{
			string id = "local-notification-" + ++scheduled;
			Debug.Log("Notifications: " + id + " at " + notification.FireDate + ": " + notification.AlertBody);
			return id;
		}

		public void CancelLocalNotification(string notificationId)
		{
			Debug.Log("Notifications: cancelled " + notificationId);
		}
	}
}
