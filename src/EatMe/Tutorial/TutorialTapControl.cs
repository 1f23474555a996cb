/*
 * Fits tap movement to the tutorial: the camera comes from the tutorial state service, the
 * movement type is always TAP, and enabling toggles the GameObject.
 */
using EatMe.Movement;
using UnityEngine;

namespace EatMe.Tutorial {
    using BranoVex.Util;

    public class TutorialTapControl : TapControls {

        protected override Camera mainCamera => Singleton<TutorialStateService>.Instance.GetMainCamera();

        protected override MovementType GetCurrentMovementType () {
            return MovementType.TAP;
        }

        public void EnableTapControl(bool isEnable) {
            gameObject.SetActive(isEnable);
        }
    }
}
