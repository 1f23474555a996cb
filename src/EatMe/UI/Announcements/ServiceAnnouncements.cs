/*
 * Gives the rest of the game one singleton entry point for announcements, passing each call
 * unchanged to the ControllerAnnouncement singleton, which in turn drives the view.
 */
using System;
using UnityEngine;
using BranoVex.Util;

namespace EatMe.UI.Announcements
{
    public class ServiceAnnouncements : Singleton<ServiceAnnouncements>
    {
        protected override void OnInitialized()
        {
            base.OnInitialized();

            ControllerAnnouncement announcement = Singleton<ControllerAnnouncement>.Instance;
        }

        public void ShowAnnouncement(AnnouncementType type, float timeDuration, object value = null)
        {
            Singleton<ControllerAnnouncement>.Instance.ShowAnnouncement(type, timeDuration, value);
        }

        public void ShowAnnouncement(string message, float timeDuration) {
            Singleton<ControllerAnnouncement>.Instance.ShowAnnouncement(message, timeDuration);
        }

        public void ShowAnnouncement(AnnouncementType type, object value = null)
        {
            // Leaves the duration to the controller, which applies its three-second default.
            Singleton<ControllerAnnouncement>.Instance.ShowAnnouncement(type, value);
        }

        public void ShowAnnouncement(string message) {
            Singleton<ControllerAnnouncement>.Instance.ShowAnnouncement(message);
        }

        /// <summary>
        /// Marked obsolete; the type argument is not used and only the message is shown, with the
        /// default duration.
        /// </summary>
        [Obsolete]
        public void ShowAnnouncement(AnnouncementType type, string message) {
            ShowAnnouncement(message);
        }
    }
}
