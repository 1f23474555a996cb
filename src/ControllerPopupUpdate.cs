/*
 * Shows a localized game-update popup in one of two states, an update prompt or a success notice.
 * Each setter fills the title and message from its key set and formats the message with a coin
 * count. It then turns on one of the two element groups and turns off the other. Both button
 * handlers simply hide the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using EatMe.UI.Generic;
using BranoVex.Util;


//------------------------------------------------------------------------------
// This is Client Version Popup  (Game Update Popup)
//------------------------------------------------------------------------------
public class ControllerPopupUpdate : PopupController<ControllerPopupUpdate>
{
    public Text title;
    public Text message;

    public GameObject updateElements;
    public GameObject successElements;

    /// <summary>
    /// Key sets for the two states; only their title and message keys are read in this class.
    /// </summary>
    readonly GenericPopupTextKeys UPDATE_AVAILABLE = new GenericPopupTextKeys("GenericPopup_UpdateAvailableTitle", "GenericPopup_UpdateAvailableMessage", "Button_Ok", "Default_Cancel");
    readonly GenericPopupTextKeys UPDATE_DONE = new GenericPopupTextKeys("GenericPopup_UpdateDoneTitle", "GenericPopup_UpdateDoneMessage", "Button_Ok", "Default_Cancel");

    public void OnUpdateButtonClicked()
    {
        BranoVex.Util.Debug.Log("On Update Button Clicked");
        Hide();
    }

    public void OnCloseButtonClicked()
    {
        Hide();
    }

    public void SetPopupForUpdate( int coins )
    {
        title.text = SmartLocalization.LanguageManager.Instance.GetTextValue(UPDATE_AVAILABLE.TitleKey);
        // The localized message is a format string, so any {0} placeholder receives coins; with
        // coins 100, "{0} coins" becomes "100 coins".
        message.text = string.Format( SmartLocalization.LanguageManager.Instance.GetTextValue(UPDATE_AVAILABLE.MessageKey), coins );
        // Each setter leaves exactly one group active, so either setter can be called in any order
        // to switch the popup's state.
        updateElements.SetActive(true);
        successElements.SetActive(false);
    }

    public void SetPopupForSuccess( int coins )
    {
        title.text = SmartLocalization.LanguageManager.Instance.GetTextValue(UPDATE_DONE.TitleKey);
        message.text = string.Format( SmartLocalization.LanguageManager.Instance.GetTextValue(UPDATE_DONE.MessageKey), coins );
        updateElements.SetActive(false);
        successElements.SetActive(true);
    }
}
