/*
 * Forwards announcement requests to its view, filling in a three-second duration when the caller
 * gives none; typed announcements carry an optional value, while plain messages are shown as
 * given.
 */
using UnityEngine;
using BranoVex.Util;

namespace EatMe.UI.Announcements
{
    public class ControllerAnnouncement : SingletonController<ControllerAnnouncement, ViewAnnouncement> {
        /// <summary>
        /// Seconds an announcement stays up when no duration is passed.
        /// </summary>
        private const float defaultAnnouncementDuration = 3f;

        public void ShowAnnouncement(AnnouncementType type, object value = null) {
            ShowAnnouncement(type, defaultAnnouncementDuration, value);
        }

        public void ShowAnnouncement(string message) {
            ShowAnnouncement(message, defaultAnnouncementDuration);
        }

        public void ShowAnnouncement(AnnouncementType type, float timeDuration, object value = null) {
            View.ShowAnnouncement(type, timeDuration, value);
        }

        public void ShowAnnouncement(string message, float timeDuration) {
            View.ShowAnnouncement(message, timeDuration);
        }
    }
}
