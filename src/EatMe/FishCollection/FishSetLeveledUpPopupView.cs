/*
 * Shows a fish set's level-up popup with a short animation and blocks closing until it finishes.
 * UpdateFishSetData resets the bonus panel and level text, then scales the bonus panel in. When
 * that tween completes, the level text fades in, and a delayed task allows closing again.
 */
using System;
using EatMe.Scripts.Util;
using BranoVex.Util.TaskManager;
using SmartLocalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.FishCollection
{
    public class FishSetLeveledUpPopupView : MonoBehaviour, IFishSetLeveledUpPopupView, BranoVex.Util.IView
    {
        public event Action OnRequestCloseEvent;
        public Transform bonusTrm;
        public FishIcon fishIcon;
        public Text fishName;
        public Text levelupText;
        public Text bonusDescText;
        public TextMeshProUGUI levelText;
        public Button closeBtn;
        public float tweenTimeInSec;

        private bool IsAllowClosePopup;

        private void Awake()
        {
            closeBtn.onClick.AddListener(OnCloseClicked);
            levelupText.text = LanguageManager.Instance.GetTextValue("FishSet_Levelup");
        }

        private void OnCloseClicked()
        {
            // Clicks before the animation finishes, or with no subscriber, are ignored; clearing
            // the flag afterwards stops repeated clicks from raising the event twice.
            if (IsAllowClosePopup && OnRequestCloseEvent != null)
            {
                OnRequestCloseEvent();
                IsAllowClosePopup = false;
            }
        }

        public void UpdateFishSetData(FishSet collection)
        {
            fishIcon.SetFish(collection.FishType, 0, 0);
            fishName.text = collection.Name;
            levelText.text = collection.Level.ToString();
            bonusDescText.text = collection.GetBonus().BonusDesc;
            // Each update locks closing again, even if an earlier popup had unlocked it.
            IsAllowClosePopup = false;
            bonusTrm.transform.localScale = Vector3.zero;
            // A zero duration hides the level number at once, so it can fade in later.
            levelText.CrossFadeAlpha(0f, 0f, true);
            iTween.ScaleTo(bonusTrm.gameObject, iTween.Hash("time", tweenTimeInSec, "scale", Vector3.one, "easetype", iTween.EaseType.easeOutBack, "oncomplete", new Action(OnTweenComplete)));
        }

        private void OnTweenComplete()
        {
            levelText.CrossFadeAlpha(1f, tweenTimeInSec, true);
            // The seconds value is converted to milliseconds, so 0.5 s gives a 500 ms delay,
            // matching the fade length.
            MonoSingleton<UnityTaskManager>.Instance.AddTask((() => IsAllowClosePopup = true), (long)(tweenTimeInSec * 1000));
        }
    }
}
