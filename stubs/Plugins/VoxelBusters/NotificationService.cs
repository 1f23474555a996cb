// Stand-in for VoxelBusters Cross-Platform Native Plugins: NotificationService (reached through NPBinding). There is no
// push service or notification tray here: registering for remote notifications gives this device a local registration
// id at once; scheduling is only logged, scheduled notifications never show, and the launch events never fire.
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
			string id = "local-push-" + SystemInfo.deviceUniqueIdentifier;
			Debug.Log("Notifications: registered for remote notifications as " + id);
			DidFinishRegisterForRemoteNotificationEvent?.Invoke(id, null);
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
