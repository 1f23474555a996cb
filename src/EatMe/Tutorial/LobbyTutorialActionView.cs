/*
 * Displays a lobby tutorial step: it dims the screen, shows a message bubble, and for click steps
 * lifts the target element above the dim layer and waits for the tap that completes the step.
 * ShowLobbyTutorialAction configures the overlay per action type, then a coroutine hooks the
 * button and moves transforms at the end of the frame; Reset undoes those hooks and moves.
 * Background tap, bubble OK and the action button all lead to OnActionDone, which resets and
 * raises OnActionDoneEvent.
 */
using EatMe.UI.Bubble;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.Tutorial
{
    public class LobbyTutorialActionView : MonoBehaviour, ILobbyTutorialActionView
    {
        public Button backgroundTap;
        public Transform bringToFrontParent;
        public Image blackBlock;
        public GameObject blockRaycast;
        public Transform forceIntroParent;
        public BubbleMsgViewData forceIntroBubbleData;

        private BubbleMsgController bubble;
        private LobbyTutorialAction action;
        /// <summary>
        /// Prior parent, scale and position of the lifted transform, captured in DelayForUpdate and
        /// written back in Reset.
        /// </summary>
        private Transform defaultParent;
        private Vector3 defaultScale;
        private Vector3 defaultPosition;
        /// <summary>
        /// Awake only gives the initial 0.6 alpha; ShowLobbyTutorialAction sets the alpha again for
        /// each action.
        /// </summary>
        private Color blackBlockColor;

        public event Action OnActionDoneEvent;

        private void Awake()
        {
            backgroundTap.onClick.AddListener(OnActionDone);

            bubble = new BubbleMsgController();
            // The parent needs to be in the Dialog canvas element in the scene heirarchy
            // Because the lobby is a seperate cavas element, we need to set the parent for the bubble as the main tutorial screen
            bubble.SetParent(transform);
            bubble.OnOkButtonClicked += OnActionDone;

            forceIntroBubbleData.ShowFish = true;
            blackBlockColor = Color.black;
            blackBlockColor.a = 0.6f;
        }

        private void OnActionDone()
        {
            Reset();

            if (OnActionDoneEvent != null)
                OnActionDoneEvent();
        }

        public void ShowLobbyTutorialAction(LobbyTutorialAction action)
        {
            this.action = action;

            gameObject.SetActive(true);

            // Only TOOLTIP steps close on a background tap; FORCE_CLICK and FORCE_INTRO dim the
            // screen, FORCE_INTRO darker at 0.9 alpha and with the raycast blocker on so the
            // bubble is the way to end it.
            backgroundTap.gameObject.SetActive(action.actionType == LobbyTutorialActionType.TOOLTIP);
            blackBlock.gameObject.SetActive(action.actionType == LobbyTutorialActionType.FORCE_CLICK ||
                                            action.actionType == LobbyTutorialActionType.FORCE_INTRO);

            blackBlockColor.a = action.actionType == LobbyTutorialActionType.FORCE_INTRO ? 0.9f : 0.6f;
            blackBlock.color = blackBlockColor;

            blockRaycast.SetActive(action.actionType == LobbyTutorialActionType.FORCE_INTRO);

            //!! expended parents between FORCE_INTRO and other stuff
            //!! Dont remove this bubble.SetParent()
            bubble.SetParent(action.actionType == LobbyTutorialActionType.FORCE_INTRO ? forceIntroParent : transform);
            // FORCE_INTRO uses the serialized intro bubble data, which shows the fish, instead of
            // the action's own bubble data.
            bubble.Init(action.actionType == LobbyTutorialActionType.FORCE_INTRO
                ? forceIntroBubbleData
                : action.bubbleData);
            bubble.SetText(action.description);

            StartCoroutine(DelayForUpdate());
        }

        private IEnumerator DelayForUpdate()
        {
            // The button hook and the transform moves happen at the end of the frame in which the
            // view was activated.
            yield return new WaitForEndOfFrame();

            if (action.actionBtn != null)
            {
                action.actionBtn.onClick.AddListener(OnActionDone);

                if (action.actionType == LobbyTutorialActionType.CALLOUT)
                {
                    // A CALLOUT view reparents itself under the target button.
                    transform.SetParent(action.actionBtn.transform);
                }
            }

            if (action.bringToFrontTrm != null)
            {
                // The transform's parent, scale and position are saved before reparenting so Reset
                // can put it back where it was.
                defaultParent = action.bringToFrontTrm.parent;
                defaultScale = action.bringToFrontTrm.localScale;
                defaultPosition = action.bringToFrontTrm.localPosition;

                action.bringToFrontTrm.SetParent(bringToFrontParent);

                if (action.tutorialState == LobbyTutorialState.TAP_SPEEDUP_HATCH)
                {
                    // Toggling the object off and on for TAP_SPEEDUP_HATCH re-runs its disable and
                    // enable callbacks after the move.
                    action.bringToFrontTrm.gameObject.SetActive(false);
                    action.bringToFrontTrm.gameObject.SetActive(true);
                }
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void BringToFront()
        {
            // Moving to the last sibling draws this view over the others under the same parent.
            transform.SetAsLastSibling();
        }

        public void Reset()
        {
            // Works on the action stored by the last ShowLobbyTutorialAction; the restore uses the
            // values captured in DelayForUpdate.
            if (action.actionBtn != null)
            {
                action.actionBtn.onClick.RemoveListener(OnActionDone);
            }

            if (action.bringToFrontTrm != null)
            {
                action.bringToFrontTrm.SetParent(defaultParent);
                action.bringToFrontTrm.localScale = defaultScale;
                action.bringToFrontTrm.localPosition = defaultPosition;
            }
        }
    }
}
