/*
 * Gates a Facebook connect button behind a battle count read from config in Awake.
 * UpdateButtonEnable compares the caller's count with that requirement. When the count is short,
 * it grays the masked graphics and shows the lock image. A click then either raises
 * OnFacebookButtonClickedEvent or shows a tooltip carrying the remaining count.
 * UpdateFacebookButton hides the whole object once connected.
 */
using System;
using EatMe.Config;
using EatMe.Scripts.Util;
using EatMe.Tutorial;
using EatMe.UI.Bubble;
using BranoVex.Util;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.Lobby
{
    public class FacebookButtonView : MonoBehaviour
    {
        public event Action OnFacebookButtonClickedEvent;

        public Image icon;
        public Image tag;
        public Image facebook;
        public Image lockImage;
        public Text connectText;
        public Button connectButton;
        public BubbleMsgViewData bubbleData;

        private bool IsUnlockedPage;
        private int unlockRemain;
        private int unlockRequire;
        /// <summary>
        /// Graphics tinted together by UpdateButtonEnable; the array is built in Awake from the
        /// inspector references.
        /// </summary>
        private MaskableGraphic[] mask;

        void Awake()
        {
            connectButton.onClick.AddListener(OnFacebookButtonClicked);
            connectText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Button_Connect");
            mask = new MaskableGraphic[] { icon, tag, connectText, facebook };

            SetUnlockRequire(ConfigService.Instance.GetConfigInt(ConfigNames.BATTLE_COUNT_TO_UNLOCK_FRIEND));
        }

        private void OnFacebookButtonClicked()
        {
            // Until UpdateButtonEnable runs, IsUnlockedPage is false and unlockRemain is 0, so
            // every click shows the tooltip.
            if (IsUnlockedPage)
            {
                if (OnFacebookButtonClickedEvent != null) OnFacebookButtonClickedEvent();
            }
            else
            {
                ShowTooltip();
            }
        }
        private void ShowTooltip()
        {
            var action = new LobbyTutorialAction(LobbyTutorialActionType.TOOLTIP, bubbleData, LobbyTutorialState.PAGE_FRIEND_TOOLTIP);

            TooltipService.Instance.ShowTooltip(action, unlockRemain);
        }

        private void SetUnlockRequire(int require)
        {
            unlockRequire = require;
        }

        public void UpdateFacebookButton(bool isFBConnected)
        {
            gameObject.SetActive(!isFBConnected);
        }

        public void UpdateButtonEnable(int currentCount)
        {
            // For example, a requirement of 5 and a count of 3 give 2 remaining and a locked, gray
            // button; a count of 7 gives -2 and unlocks it.
            unlockRemain = unlockRequire - currentCount;
            IsUnlockedPage = currentCount >= unlockRequire;

            lockImage.gameObject.SetActive(!IsUnlockedPage);
            foreach (MaskableGraphic graphic in mask)
            {
                graphic.color = IsUnlockedPage ? Color.white : Color.gray;
            }
        }
    }
}
