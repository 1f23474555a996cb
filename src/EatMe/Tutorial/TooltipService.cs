/*
 * Lazily creates one tutorial tooltip controller on the first show, reuses it afterward, and
 * forwards its action-done notification to subscribers of this singleton's event.
 */
using System;
using Calleza.Enums;
using BranoVex.Util;

namespace EatMe.Tutorial
{
    public class TooltipService : Singleton<TooltipService>
    {
        private LobbyTutorialActionController tooltip;

        public event Action OnActionDoneEvent;

        public void ShowTooltip(LobbyTutorialAction action, object value = null)
        {
            // Only the first call's action reaches the constructor; later actions go through Show
            // alone.
            if (tooltip == null)
            {
                tooltip = new LobbyTutorialActionController(action);
                tooltip.OnActionDoneEvent += OnActionDone;
            }

            tooltip.Show(action, value);
        }

        private void OnActionDone()
        {
            // Without subscribers the event is null, so this guard skips the call.
            if (OnActionDoneEvent != null)
            {
                OnActionDoneEvent();
            }
        }
    }
}
