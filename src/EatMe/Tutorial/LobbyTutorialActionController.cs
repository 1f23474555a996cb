/*
 * Pairs one LobbyTutorialAction with its view, tracks whether it is showing, and relays the view's
 * done signal after hiding. Initialize runs from the constructor and subscribes to the view once,
 * so later Show calls reuse the same view with a new or re-parameterized action.
 */
using BranoVex.Util;
using System;

namespace EatMe.Tutorial
{
    public class LobbyTutorialActionController : Controller<ILobbyTutorialActionView>
    {
        private const string VIEW_PARENT_TAG = "Popup";

        private LobbyTutorialAction action;

        public event Action OnActionDoneEvent;

        public bool IsShowing { get; private set; }

        public LobbyTutorialActionController(LobbyTutorialAction action)
        {
            this.action = action;

            Initialize();
        }

        public override void Initialize()
        {
            // CALLOUT views come from the base controller; every other kind is loaded as a prefab
            // through LoadViewHelper with the Popup tag.
            if (action.actionType == LobbyTutorialActionType.CALLOUT)
            {
                base.Initialize();
            }
            else
            {
                View = LoadViewHelper.LoadPrefab<ILobbyTutorialActionView>(VIEW_PARENT_TAG);
            }

            View.OnActionDoneEvent += OnActionDone;
        }

        public void Show(LobbyTutorialAction action, object value = null)
        {
            this.action = action;
            // The new action's text is filled before Show so the view receives the formatted
            // description.
            SetDescriptionParam(value);
            Show();
        }

        public void Show()
        {
            IsShowing = true;
            View.ShowLobbyTutorialAction(action);
        }
        
        public void Hide()
        {
            IsShowing = false;
            View.Hide();
        }

        public void Reset()
        {
            // The view puts back the hooked button and the lifted transform before it is hidden.
            View.Reset();
            Hide();
        }

        public void SetDescriptionParam(object value)
        {
            action.SetParam(value);
        }

        public void BringToFront()
        {
            View.BringToFront();
        }

        private void OnActionDone()
        {
            // Hiding first means listeners of OnActionDoneEvent already see IsShowing as false.
            Hide();

            if (OnActionDoneEvent != null)
                OnActionDoneEvent();
        }
    }
}
