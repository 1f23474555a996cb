/*
 * Gates the free shell button behind a battle count read from config, in the same way as the
 * lobby's Facebook button. UpdateButtonEnable sets the lock image and gray tint from the caller's
 * count. A click raises OnShellButtonClickedEvent when unlocked, or otherwise shows the free shell
 * tooltip with the remaining count.
 */
using System;
using EatMe.Config;
using EatMe.Scripts.Util;
using EatMe.Tutorial;
using EatMe.UI;
using EatMe.UI.Bubble;
using BranoVex.Util;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.Lobby
{
    public class ShellButtonView : MonoBehaviour
    {
        public event Action OnShellButtonClickedEvent;

        public Image icon;
        public Image tag;
        public Image lockImage;
        public Text freeText;
        public Button freeButton;
        public BubbleMsgViewData bubbleData;

        private bool IsUnlockedPage;
        private int unlockRemain;
        private int unlockRequire;
        private MaskableGraphic[] mask;

        void Awake()
        {
            freeButton.onClick.AddListener(OnShellButtonClicked);
            freeText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Button_Free");
            // Three graphics are tinted; the lock image is outside the array because it is shown
            // or hidden instead.
            mask = new MaskableGraphic[] {icon, tag, freeText};

            SetUnlockRequire(ConfigService.Instance.GetConfigInt(ConfigNames.BATTLE_COUNT_TO_UNLOCK_FREE_SHELL));
        }

        private void OnShellButtonClicked()
        {
            if (IsUnlockedPage)
            {
                if (OnShellButtonClickedEvent != null) OnShellButtonClickedEvent();
            }
            else
            {
                ShowTooltip();
            }
        }
        private void ShowTooltip()
        {
            var action = new LobbyTutorialAction(LobbyTutorialActionType.TOOLTIP, bubbleData, LobbyTutorialState.GET_FREE_SHELL_TOOLTIP);

            TooltipService.Instance.ShowTooltip(action, unlockRemain);
        }

        private void SetUnlockRequire(int require)
        {
            unlockRequire = require;
        }

        public void UpdateButtonEnable(int currentCount)
        {
            // unlockRemain goes negative once currentCount passes the requirement; it is read only
            // by the tooltip, which shows only while locked.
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
