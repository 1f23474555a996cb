/*
 * Shows a popup announcing a newly collected fish evolution. UpdateFishSetData fills in the icon
 * and the localized heading, then scales the icon up from zero. Closing stays blocked until that
 * tween ends and a further scheduled wait has passed. The close request is raised at most once per
 * UpdateFishSetData call, because the flag that permits it is cleared when it fires.
 */
using System;
using EatMe.Scripts.Util;
using BranoVex.Audio;
using BranoVex.Util.TaskManager;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.FishCollection
{
    public class EvoCollectedPopupView : MonoBehaviour, IEvoCollectedPopupView, BranoVex.Util.IView
    {
        public event Action OnRequestCloseEvent;

        public Transform fishIconTrm;
        public FishIcon fishIcon;
        public Text headingText;
        public Button closeBtn;
        public float tweenTimeInSec;

        /// <summary>
        /// Localized format string read once in Awake; its {0} receives the localized evolution
        /// name.
        /// </summary>
        string headingFormat;

        bool IsAllowClosePopup;

        void Awake()
        {
            closeBtn.onClick.AddListener(OnCloseClicked);
            headingFormat = LanguageManager.Instance.GetTextValue("EvoCollected_heading");
        }

        private void OnCloseClicked()
        {
            // Clearing the flag right after raising the event makes further clicks do nothing
            // until the next tween completes and its delay runs out.
            if (IsAllowClosePopup && OnRequestCloseEvent != null)
            {
                OnRequestCloseEvent();
                IsAllowClosePopup = false;
            }
        }

        public void UpdateFishSetData(Character.FishType type, sbyte evo, int skin)
        {
            fishIcon.SetFish(type, evo, skin);

            var fishName = LanguageManager.Instance.GetTextValue(string.Format("FishEvolutionName_{0}_{1}", (int)type, evo));
            headingText.text = string.Format(headingFormat, fishName);
            IsAllowClosePopup = false;

            fishIconTrm.transform.localScale = Vector3.zero;
            iTween.ScaleTo(fishIconTrm.gameObject, iTween.Hash(
            "time", tweenTimeInSec,
            "scale", Vector3.one,
            "easetype", iTween.EaseType.easeOutBack,
            "oncomplete", (Action)OnTweenComplete
           ));

        }

        private void OnTweenComplete()
        {
            // The delay argument is the tween time in milliseconds, so 0.4 seconds passes 400 and
            // the wait before closing matches the tween length.
            MonoSingleton<UnityTaskManager>.Instance.AddTask(() => 
            {
                IsAllowClosePopup = true;
            }, (long)(tweenTimeInSec * 1000));
        }
    }
}
