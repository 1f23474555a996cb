/*
 * Schedules a local notification when the app is paused while a fish evolution is waiting to be
 * collected, and cancels it when the app resumes. The scheduledReminder flag links the two, so
 * only a pause that scheduled a notification leads to a cancel on resume.
 */
using BranoVex.Util;
using EatMe.PushNotification;
using System;
using UnityEngine;

namespace EatMe.FishCollection
{
	public class ForgotToUnlockFishEvoHelper : MonoBehaviour
	{
		/// <summary>
		/// Delay before the reminder fires, counted from the moment of pausing.
		/// </summary>
		private const int REMINDER_TIME_SECONDS = 120;
		private const string REMINDER_ALIAS = "FORGOT_TO_START_UNLOCKING_FISH_EVO";

		private DateTime reminderSentTime;
		private bool scheduledReminder;

		private void OnApplicationPause(bool isPaused)
		{
			if (isPaused && Singleton<FishCollectionService>.Instance.HasFishEvoToCollect())
			{
				scheduledReminder = true;
				Singleton<ServicePushNotification>.Instance.ScheduleLocalNotificaiton(REMINDER_ALIAS, DateTime.Now.AddSeconds(REMINDER_TIME_SECONDS), LocalNotificationType.FORGOT_TO_UNLOCK_FISH_EVO);
			}
			else if(!isPaused && scheduledReminder)
			{
				Singleton<ServicePushNotification>.Instance.CancelLocalNotification(REMINDER_ALIAS);
				scheduledReminder = false;
			}
		}
	}
}
