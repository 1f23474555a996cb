/*
 * Schedules a local reminder when the app is paused while a fish bowl is waiting to be unlocked,
 * and cancels that reminder when the app resumes.
 */
using System;

using UnityEngine;

using BranoVex.Util;
using BranoVex.Util.TaskManager;

using EatMe.PushNotification;

namespace EatMe.FishBowl
{
	public class ForgotToUnlockFishBowlHelper : MonoBehaviour
	{
		/// <summary>
		/// The reminder fires 120 seconds after the pause.
		/// </summary>
		const int REMINDER_TIME_SECONDS = 2 * 60; // 2 mins

		const string REMINDER_ALIAS = "FORGOT_TO_START_UNLOCKING_FISHBOWL";

		DateTime reminderSentTime;

		bool scheduledReminder;

		void OnApplicationPause(bool isPaused)
		{
			if(isPaused && Singleton<FishBowlService>.Instance.HasFishBowlToUnlock()) {
				scheduledReminder = true;
				Singleton<ServicePushNotification>.Instance.
					ScheduleLocalNotificaiton(REMINDER_ALIAS, DateTime.Now.AddSeconds(REMINDER_TIME_SECONDS), LocalNotificationType.FORGOT_TO_UNLOCK_BOWL);
			} else if (!isPaused && scheduledReminder) {
				Singleton<ServicePushNotification>.Instance.CancelLocalNotification(REMINDER_ALIAS);
				scheduledReminder = false;
			}
		}
	}
}
