/*
 * Models one lockable button on the bottom bar. It stores how many games must be played to unlock
 * it. When given the current count, it works out whether it is locked and how many games remain,
 * and shows or hides its block image. A click raises OnButtonClickedEvent when unlocked; while
 * locked, it shows a tooltip that carries the remaining count. SetUnlockRequire should come before
 * UpdateButtonEnable, because the comparison uses the stored requirement, which is 0 until set.
 */
using System;
using EatMe.Tutorial;
using EatMe.UI.Bubble;
using BranoVex.Util;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.Lobby
{
    public class LobbyBottomButtonView : MonoBehaviour
    {
        public LobbyBottomButtonState stateType;

        public Button button;

        public Text buttonText;
        public Image blockImage;
        public BubbleMsgViewData bubbleData;

        private bool IsUnlockedPage = false;

        private int unlockRemain;

        private int unlockRequire;

        private LobbyTutorialAction tooltipAction;
        public event Action OnButtonClickedEvent;


        private void Awake()
        {
            button.onClick.AddListener(OnButtonClicked);
        }

        private void OnButtonClicked()
        {
            // A button without a block image counts as always unlocked.
            if (IsUnlockedPage || blockImage == null)
            {
                if (OnButtonClickedEvent != null)
                {
                    OnButtonClickedEvent();
                }
            }
            else
            {
                ShowTooltip();
            }
        }

        private void ShowTooltip() 
        {
            // ERROR stands for "no tooltip". StartPlay and Fishes match no case, so clicking them
            // while locked shows nothing.
            LobbyTutorialState state = LobbyTutorialState.ERROR;
            switch (stateType)
            {
                case LobbyBottomButtonState.Trophy:
                    state = LobbyTutorialState.PAGE_LEADERBOAED_TOOLTIP;
                    break;
                case LobbyBottomButtonState.Friends:
                    state = LobbyTutorialState.PAGE_FRIEND_TOOLTIP;
                    break;
                case LobbyBottomButtonState.Shop:
                    state = LobbyTutorialState.PAGE_SHOP_TOOLTIP;
                    break;
                case LobbyBottomButtonState.Tournament:
                    state = LobbyTutorialState.PAGE_TOURAMENT_TOOLTIP;
                    break;
            }
            if (state != LobbyTutorialState.ERROR)
            {
                // The action is built once and reused on later clicks; only the remaining count
                // passed with it changes.
                if (tooltipAction == null)
                {
                    tooltipAction = new LobbyTutorialAction(LobbyTutorialActionType.TOOLTIP, bubbleData, state, null, null, null);
                }

                Singleton<TooltipService>.Instance.ShowTooltip(tooltipAction, unlockRemain);
            }
        }
        
        public void SetUnlockRequire(int require)
        {
            unlockRequire = require;
        }
            
        
        public void UpdateButtonEnable(int currentCount)
        {
            // For example, a requirement of 5 with 3 games played leaves 2; with 7 played it gives
            // -2 while the button is unlocked.
            unlockRemain = unlockRequire - currentCount;
            // The button unlocks at exactly the required count, so 5 of 5 already unlocks.
            IsUnlockedPage = currentCount >= unlockRequire;
            if (blockImage != null)
            {
                blockImage.gameObject.SetActive(!IsUnlockedPage);
            }
        }
    }
}
