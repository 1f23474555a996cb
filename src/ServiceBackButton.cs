/*
 * Listens for the Escape key, which Unity also reports for the Android back button, and once the
 * tutorial is completed asks the player through a localized popup whether to quit.
 */
using UnityEngine;

using BranoVex.Util;
using Debug = BranoVex.Util.Debug;

using EatMe.Tutorial;

public class ServiceBackButton : EatMe.Scripts.Util.MonoSingleton<ServiceBackButton>
{
	protected override void Awake ()
	{
		base.Awake ();
	}

	void Update() {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			OnRequestExit();
		}
	}

	void OnRequestExit()
	{
        // Before completion the key press is ignored, so the tutorial cannot be left this way.
        if(Singleton<TutorialStateService>.Instance.currentState == TutorialState.COMPLETED) {
            string title = SmartLocalization.LanguageManager.Instance.GetTextValue("GenericPopup_ExitGameTitle");
            string message = SmartLocalization.LanguageManager.Instance.GetTextValue("GenericPopup_ExitGameMessage");
            string confirmButton = SmartLocalization.LanguageManager.Instance.GetTextValue("Button_Quit");
            string cancelButton = SmartLocalization.LanguageManager.Instance.GetTextValue("Default_Cancel");

            PopupController<GenericPopupController>.Instance.ShowQuestion(title, message, confirmButton, cancelButton, OnConfirmExit, OnExitCancel);
        }
	}

	void OnConfirmExit()
    {
        Debug.Log("Player exit.");

		// Only the confirm callback quits; cancelling just logs.
		Application.Quit();
	}

	void OnExitCancel()
	{
		Debug.Log ("Player stay.");
	}
}
