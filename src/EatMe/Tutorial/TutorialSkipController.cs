/*
 * Popup that asks whether to skip the tutorial. Awake wires the Yes and No buttons, fills the four
 * labels from the localization manager and hides the popup; ShowConfirmPopup shows it, No only
 * hides it, and Yes hides it and then tells the tutorial state service to skip.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.Tutorial {
    public class TutorialSkipController : MonoBehaviour {
        public Button yesBtn;
        public Button noBtn;

        public Text TitleText;
        public Text SkipMsgText;
        public Text YesText;
        public Text NoText;

        private void Awake () {
            yesBtn.onClick.AddListener(Confirm);
            noBtn.onClick.AddListener(Cancel);
            Localization();
            // Cancel doubles as the hide routine, so the popup ends Awake inactive.
            Cancel();
        }

        private void Localization () {
            TitleText.text = LanguageManager.Instance.GetTextValue("Tutorial_SkipPopupTitle");
            SkipMsgText.text = LanguageManager.Instance.GetTextValue("Tutorial_SkipPopupMsg");
            YesText.text = LanguageManager.Instance.GetTextValue("Yes");
            NoText.text = LanguageManager.Instance.GetTextValue("No");
        }

        private void Confirm () {
            Cancel();
            BranoVex.Util.Singleton<TutorialStateService>.Instance.SkipTutorial();
        }

        private void Cancel () {
            base.gameObject.SetActive(false);
        }

        public void ShowConfirmPopup () {
            base.gameObject.SetActive(true);
        }
    }
}
