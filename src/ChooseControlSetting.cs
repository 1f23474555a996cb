/*
 * Tutorial button handlers that log which movement scheme the player picked and pass it, as
 * JOYSTICK or TAP, to the shared ControllerPopupSettings popup controller instance.
 */
using EatMe.Movement;
using BranoVex.Util;
using UnityEngine;
using UnityEngine.UI;
using Debug = BranoVex.Util.Debug;

public class ChooseControlSetting : MonoBehaviour {

	public void OnSelectJoyStick()
    {
        Debug.Log("Tutorial : JOYSTICK Control selected");
        PopupController<ControllerPopupSettings>.Instance.SetMovementControls(MovementType.JOYSTICK);
    }

    public void OnSelectTapToMove()
    {
        Debug.Log("Tutorial : TAP TO MOVE Control selected");
        PopupController<ControllerPopupSettings>.Instance.SetMovementControls(MovementType.TAP);
    }

    public void OnCloseButtonClicked()
    {
        
    }
}
