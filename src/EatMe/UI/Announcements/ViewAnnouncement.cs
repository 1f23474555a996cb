/*
 * Shows one text announcement at a time: it snaps the text to a start pose, reveals a hidden child
 * panel, tweens scale and local position toward a final pose with iTween, and hides the panel
 * after the duration. Each call first stops running tweens and the coroutine and resets the pose,
 * so a new announcement cuts off the previous one instead of queuing behind it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;
using BranoVex.Util;
using UnityEngine.UI;

namespace EatMe.UI.Announcements
{
    public class ViewAnnouncement : MonoBehaviour, IView
    {
        /// <summary>
        /// An AnnouncementType value is formatted by its name into this pattern, giving
        /// Announcement_ followed by that name as the localization key.
        /// </summary>
        private const string MSG_FORMAT = "Announcement_{0}";

        public Text textMessage;

        public Transform startTransform;
        public Transform finalTransform;

        private Coroutine activeCoroutine;
        private GameObject view;

        private List<iTween> activeTweens = new List<iTween>();
        private Hashtable scaleOptions = new Hashtable();
        private Hashtable moveOptions = new Hashtable();

        public void ShowAnnouncement(string message, float duration) {
            Reset();
            SetupTweenOptions(duration);
            SetupAnnouncement(message);
            
            // Kept so that the next call can stop this run before it hides the panel.
            activeCoroutine = StartCoroutine(PlayAnnouncement(duration));
        }

        public void ShowAnnouncement(AnnouncementType type, float duration, object value = null)
        {
            string originalText = LanguageManager.Instance.GetTextValue(String.Format(MSG_FORMAT, type));

            // The localized text is itself a format string, so a {0} placeholder in it receives
            // value; when value is null the placeholder becomes empty.
            ShowAnnouncement(String.Format(originalText, value), duration);
        }

        void Awake ()
        {
            iTween.Init(textMessage.gameObject);

            SetupTweenOptions();

            view = transform.GetChild(0).gameObject;

            view.SetActive(false);
        }

        /// <summary>
        /// Called with 0 from Awake and with the real duration before each announcement, so both
        /// tweens last exactly as long as the announcement stays visible.
        /// </summary>
        private void SetupTweenOptions(float duration = 0f) {
            scaleOptions["scale"] = finalTransform.localScale;
            scaleOptions["time"] = duration;
            scaleOptions["easetype"] = iTween.EaseType.easeOutExpo;

            moveOptions["position"] = finalTransform.localPosition;
            moveOptions["time"] = duration;
            moveOptions["islocal"] = true;
            moveOptions["easetype"] = iTween.EaseType.easeOutExpo;
        }

        private void Reset () {
            CancelActiveTweens();
            CancelActiveCoroutine();
            ResetTransform();
        }

        private void CancelActiveCoroutine()
        {
            if (activeCoroutine != null) {
                StopCoroutine(activeCoroutine);
                activeCoroutine = null;
            }
        }

        private void CancelActiveTweens()
        {
            if (activeTweens.Count > 0) {
                iTween.Stop(textMessage.gameObject);
                activeTweens.Clear();
            }            
        }

        private void ResetTransform()
        {
            textMessage.transform.localPosition = startTransform.localPosition;
            textMessage.transform.localScale = startTransform.localScale;
        }

        private void Tween() {
            view.SetActive(true);
            activeTweens.Add(iTween.ScaleTo(textMessage.gameObject, scaleOptions));
            activeTweens.Add(iTween.MoveTo(textMessage.gameObject, moveOptions));
        }

        private void SetupAnnouncement(string message) {
            textMessage.text = message;
        }

        IEnumerator PlayAnnouncement(float duration) {
            yield return new WaitForSeconds(0.05f); //workaround :(
            
            Tween();
            
            // The tweens run for this same duration, so the panel hides as they finish, about
            // duration plus 0.05 seconds after the call.
            yield return new WaitForSeconds(duration);

            view.SetActive(false);

        }
    }
}
