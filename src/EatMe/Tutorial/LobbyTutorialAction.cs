/*
 * Holds one lobby tutorial step: its kind, bubble settings, target button, the element to raise
 * above the dim layer, and a localized description that can be filled with a runtime value. The
 * full constructor localizes a key built from the state, while the tooltip constructor uses the
 * value itself as the text.
 */
using EatMe.UI.Bubble;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.Tutorial
{
    public class LobbyTutorialAction
    {
        private const string DESC_FORMAT = "Tutorial_{0}";
        private const string VALUE_FORMAT = "{0}";

        public readonly LobbyTutorialActionType actionType;
        public readonly BubbleMsgViewData bubbleData;
        public readonly string descriptionKey;
        public readonly Button actionBtn;
        public readonly Transform bringToFrontTrm;
        public readonly LobbyTutorialState tutorialState;

        public string description { get; private set; }

        public LobbyTutorialAction(LobbyTutorialActionType action, BubbleMsgViewData data, LobbyTutorialState state,
            Button btn = null, Transform bringToFront = null, object value = null)
        {
            this.actionType = action;
            this.bubbleData = data;
            bubbleData.ShowFish = action == LobbyTutorialActionType.FORCE_INTRO;

            // The key is built from the state, so a state named X looks up Tutorial_X; the
            // localized text is kept both as the format string for SetParam and as the current
            // description.
            descriptionKey = description = LanguageManager.Instance.GetTextValue(string.Format(DESC_FORMAT, state));
            this.tutorialState = state;

            actionBtn = action == LobbyTutorialActionType.CALLOUT || action == LobbyTutorialActionType.FORCE_CLICK
                ? btn
                : null;

            // FORCE_CLICK falls back to the button's own transform, so a button is needed when no
            // bringToFront transform is given.
            bringToFrontTrm = action == LobbyTutorialActionType.FORCE_CLICK
                ? bringToFront != null ? bringToFront : btn.transform
                : null;

            SetParam(value);
        }

        public LobbyTutorialAction(BubbleMsgViewData data, object value)
        {
            this.actionType = LobbyTutorialActionType.TOOLTIP;
            this.bubbleData = data;
            bubbleData.ShowFish = false;
            // With the format "{0}" the description becomes the value's text; if value is null the
            // description stays unset.
            descriptionKey = VALUE_FORMAT;

            SetParam(value);
        }

        public void SetParam(object value)
        {
            if (value != null)
            {
                // Formatting always starts from the stored key, so repeated calls replace the
                // earlier value instead of stacking on it.
                description = string.Format(descriptionKey, value);
            }
        }
    }
}
