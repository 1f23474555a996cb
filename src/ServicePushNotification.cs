/*
 * Wraps the native notification plugin. On initialization it subscribes to launch and registration
 * events, requests alert, badge and sound permissions, asks for a remote notification id and
 * reloads saved local notifications. Remote registration stores the device id in PlayerPrefs and
 * sends it, or an empty id, to the server depending on a config toggle. Local notifications are
 * scheduled and cancelled by aliases the caller chooses. The alias-to-plugin-id map is saved to
 * PlayerPrefs after every change, so cancelling works across launches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EatMe.Analytics;
using EatMe.Config;
using EatMe.PushNotification;
using BranoVex.Network;
using BranoVex.Util;
using Calleza.Enums;
using Calleza.Packets;
using SmartLocalization;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Debug = BranoVex.Util.Debug;

public class ServicePushNotification : Singleton<ServicePushNotification>
{
    private const string LOCAL_NOTIFICATIONS_KEY = "LOCAL_NOTIFICATIONS";
    private const string PUSH_ID_KEY = "PUSH_NOTIFICATION_ID";

    private readonly CrossPlatformNotification.AndroidSpecificProperties androidProperties = new CrossPlatformNotification.AndroidSpecificProperties();
    private readonly CrossPlatformNotification.iOSSpecificProperties iosProperties = new CrossPlatformNotification.iOSSpecificProperties();

    /// <summary>
    /// Maps caller aliases to the ids the plugin returns. It is the only record used to cancel a
    /// scheduled notification.
    /// </summary>
    readonly Dictionary<string, string> notificationAliasIdMap = new Dictionary<string, string>();

    protected override void OnInitialized()
    {
        base.OnInitialized();

        NotificationService.DidLaunchWithLocalNotificationEvent += OnLaunchedWithNotificaiton;
        NotificationService.DidLaunchWithRemoteNotificationEvent += OnLaunchedWithNotificaiton;
        NotificationService.DidFinishRegisterForRemoteNotificationEvent += OnReceivingId;
        NPBinding.NotificationService.RegisterNotificationTypes(NotificationType.Alert | NotificationType.Badge | NotificationType.Sound);
        NPBinding.NotificationService.RegisterForRemoteNotifications();

        // The shared Android properties give every scheduled notification the application name as
        // its title.
        androidProperties.ContentTitle = Application.productName;

        LoadActiveNotifications();
    }

    private void LoadActiveNotifications()
    {
        var serializedLocalNotifications = PlayerPrefs.GetString(LOCAL_NOTIFICATIONS_KEY, string.Empty);
        if (!string.IsNullOrEmpty(serializedLocalNotifications))
        {
            // The stored format is alias:id pairs joined by '|': "a:1|b:2" loads a→1 and b→2.
            var notifications = serializedLocalNotifications.Split('|').Select(kvp => kvp.Split(':'));
            foreach (var notification in notifications)
            {
                notificationAliasIdMap[notification[0]] = notification[1];
            }
        }
    }

    private void SaveActiveNotifications()
    {
        // An empty map deletes the key instead of writing an empty string, so the next load finds
        // no saved data.
        if (notificationAliasIdMap.Count == 0)
        {
            PlayerPrefs.DeleteKey(LOCAL_NOTIFICATIONS_KEY);
        }
        else
        {
            SerializeNotificationIdMap();
        }
    }

    private void SerializeNotificationIdMap()
    {
        string serializedLocalNotifications = string.Empty;
        foreach (var alias in notificationAliasIdMap)
        {
            // The first pair is written without a leading separator, giving "a:1|b:2" for two
            // entries.
            if (serializedLocalNotifications == string.Empty)
            {
                serializedLocalNotifications = alias.Key + ":" + alias.Value;
                continue;
            }
            serializedLocalNotifications += "|" + alias.Key + ":" + alias.Value;
        }

        Debug.Log("Saving notification: " + serializedLocalNotifications);
        PlayerPrefs.SetString(LOCAL_NOTIFICATIONS_KEY, serializedLocalNotifications);
    }

    private void OnLaunchedWithNotificaiton(CrossPlatformNotification notification)
    {
        AnalyticsService.Instance.SendEvent(AnalyticEvent.LAUNCHED_FROM_NOTIFICATION, notification.AlertBody);
    }

    private void RegisterForPushNotification()
    {
        // Sends the id last saved by OnReceivingId.
        Server.INSTANCE.SendPacket(new CM_REGISTER_DEVICE_PUSH_NOTIFICATION
            {
                pushNotificationRegId = GetPushNotificationId()
            });
    }

    private void DeregisterForPushNotification()
    {
        // Sends the same packet with an empty id in place of the stored one.
        Server.INSTANCE.SendPacket(new CM_REGISTER_DEVICE_PUSH_NOTIFICATION
            {
                pushNotificationRegId = string.Empty
            });
    }

    private string GetPushNotificationId()
    {
        return PlayerPrefs.GetString(PUSH_ID_KEY);
    }

    public void OnReceivingId(string id, string s)
    {
        Debug.Log("Successfully registered remote notification GCM id: " + id);
        PlayerPrefs.SetString(PUSH_ID_KEY, id);
        // Each time an id arrives, the config toggle decides whether the server gets the real id
        // or an empty one. The id is saved to PlayerPrefs in both cases.
        if (EatMe.Scripts.Util.MonoSingleton<EatMe.Config.ConfigService>.Instance.GetConfigBool(ConfigNames.TOGGLE_PUSH_NOTIFICATION))
        {
            RegisterForPushNotification();
        }
        else
        {
            DeregisterForPushNotification();
        }
    }

    /// <summary>
    /// Schedule notification at given date time.
    /// </summary>
    /// <param name="alias">Alias for future cancellation.</param>
    /// <param name="fireDateTime">  Date and time to fire notification. </param>
    /// <param name="localizedNotificationMsgKey"> key of key value pair in language csv for push notifications.</param>
    public void ScheduleLocalNotificaiton(string alias, DateTime fireDateTime, LocalNotificationType localizedNotificationMsgKey)
    {
        // The enum member's name is used as the localization key.
        var msg = LanguageManager.Instance.GetTextValue(localizedNotificationMsgKey.ToString());
        Debug.LogFormat("Scheduling local notification at {0} with message {1}", fireDateTime, msg);
        string notificationId = NPBinding.NotificationService.ScheduleLocalNotification(new CrossPlatformNotification
        {
            AlertBody = msg,
            FireDate = fireDateTime,
            AndroidProperties = androidProperties,
            iOSProperties = iosProperties
        });

        // Reusing an alias points it at the new notification id, so the earlier id can no longer
        // be reached through CancelLocalNotification.
        notificationAliasIdMap[alias] = notificationId;
        SaveActiveNotifications();
    }

    /// <summary>
    /// Cancels notification at given alias.
    /// </summary>
    /// <param name="alias">Alias for future cancellation.</param>
    public void CancelLocalNotification(string alias)
    {
        string notificationId;
        // Unknown aliases are ignored, so cancelling twice, or cancelling an alias never
        // scheduled, does nothing.
        if (notificationAliasIdMap.TryGetValue(alias, out notificationId))
        {
            Debug.LogFormat("Canceling local notification: {0}", notificationId);
            NPBinding.NotificationService.CancelLocalNotification(notificationId);
            notificationAliasIdMap.Remove(alias);
            SaveActiveNotifications();
        }
    }
}
