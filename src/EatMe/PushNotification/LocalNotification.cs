/*
 * Serializable data for a local notification: an alias and a fire time.
 */
using System;

namespace EatMe.PushNotification
{
    [Serializable]
    public class LocalNotification
    {
        public string Alias { get; private set; }
        public DateTime FireTime;
    }
}
