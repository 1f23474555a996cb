/*
 * Binds the settings popup's sliders, paired on/off toggles and buttons to
 * ControllerPopupSettings.Instance in both directions. User changes flow to the controller through
 * the listeners registered in Start, while the public Set* methods push current values back onto
 * the controls. Setting isOn or a slider value fires onValueChanged when the value changes. So a
 * Set* call made after Start also forwards the value to the controller, while calls before Start
 * only move the controls. Start also fills every label from the localization table.
 */
using EatMe.Movement;
using EatMe.Scripts.Util;
using EatMe.UI.Game;
using BranoVex.Util;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Debug = BranoVex.Util.Debug;
using EatMe.Config;

public class SettingsView : MonoBehaviour, IView
{
    public Button CloseButton;
    public Button MaskUI;
    public Slider SliderMusic;
    public Slider SliderSound;

    public ToggleGroup ToggleGroupControls;
    public Toggle ToggleJoystick;
    public Toggle ToggleTapToMove;

    public Toggle ToggleLeftHanded;
    public Toggle ToggleRightHanded;

    public Toggle ToggleAlwaysMoveOn;
    public Toggle ToggleAlwaysMoveOff;

    public Toggle ToggleVibrateOn;
    public Toggle ToggleVibrateOff;

    public Toggle ToggleEveryplayFaceCamOn;
    public Toggle ToggleEveryplayFaceCamOff;

    public Text VersionText;
    public Text PlayerIDText;
    public Text MusicText;
    public Text SoundText;
    public Text AlwaysMoveText;
    public Text VibrateText;
    public Text RestoreText;
    public Text SupportText;
    public Text JoystickText;
    public Text TapToMoveText;
    public Text ControlsText;
    public Text ButtonPositionText;
    public Text LeftText;
    public Text RightText;
    public Text EveryplayFaceCamText;

    public Image socialImage;
    public Sprite gameCenterIcon;
    public Sprite googlePlayIcon;
    public Text socialText;

    public GameObject SocialLoginObject;
    public GameObject FacebookLoginObject;
    public GameObject RestorePurchaseObject;
    public GameObject ShareObject;

    private string playerIdString;

    void Awake()
    {
        // Both the close button and the mask close the popup; they are wired in Awake, so they
        // work even before Start runs.
        CloseButton.onClick.AddListener(OnCloseSettings);
        MaskUI.onClick.AddListener(OnCloseSettings);
    }

    void Start()
    {
        SetupClickHandlers();

        // The social row starts with the Google Play icon and a fixed label, and its login object
        // stays hidden until OnSocialLoggedIn shows it.
        socialImage.sprite = googlePlayIcon;
        SocialLoginObject.SetActive(false);
        socialText.text = "Game Service";

        // Joins the localized label and the client version from ConfigService with a single space.
        VersionText.text = GetTextValue("GenericSetting_Version") + " " + MonoSingleton<ConfigService>.Instance.Config.AuthConfig.ClientVersionStr;
        MusicText.text = GetTextValue("GenericSetting_Music");
        SoundText.text = GetTextValue("GenericSetting_Sound");
        AlwaysMoveText.text = GetTextValue("GenericSetting_AlwaysMove");
        VibrateText.text = GetTextValue("GenericSetting_Vibrate");
        RestoreText.text = GetTextValue("GenericSetting_Restore");
        SupportText.text = GetTextValue("GenericSetting_Support");
        JoystickText.text = GetTextValue("GenericSetting_Joystick");
        TapToMoveText.text = GetTextValue("GenericSetting_TapToMove");
        ControlsText.text = GetTextValue("GenericSetting_Controls");
        ButtonPositionText.text = GetTextValue("GenericSetting_ButtonPosition");
        LeftText.text = GetTextValue("GenericSetting_Left");
        RightText.text = GetTextValue("GenericSetting_Right");
        // Kept as a format string; SetPlayerId inserts the id as argument 0, so it needs Start to
        // have run, since string.Format throws on a null format.
        playerIdString = GetTextValue("GenericSetting_PlayerId");
        EveryplayFaceCamText.text = GetTextValue("GenericSetting_EveryplayFaceCam");
    }

    private string GetTextValue( string key ){
        return LanguageManager.Instance.GetTextValue(key);
    }

    public void SetPlayerId(long id)
    {
        PlayerIDText.text = string.Format(playerIdString, id);
    }

    private void SetupClickHandlers()
    {
        ToggleJoystick.onValueChanged.AddListener(OnToggleJoystick);
        ToggleTapToMove.onValueChanged.AddListener(OnToggleTapToMove);

        ToggleLeftHanded.onValueChanged.AddListener(OnToggleLeftHandedControl);
        ToggleRightHanded.onValueChanged.AddListener(OnToggleRightHandedControl);

        ToggleAlwaysMoveOn.onValueChanged.AddListener(OnToggleAlwaysMoveOn);
        ToggleAlwaysMoveOff.onValueChanged.AddListener(OnToggleAlwaysMoveOff);

        ToggleVibrateOn.onValueChanged.AddListener(OnToggleVibrateOn);
        ToggleVibrateOff.onValueChanged.AddListener(OnToggleVibrateOff);

        ToggleEveryplayFaceCamOn.onValueChanged.AddListener(OnToggleEveryplayFaceCamOn);
        ToggleEveryplayFaceCamOff.onValueChanged.AddListener(OnToggleEveryplayFaceCamOff);

        SliderMusic.onValueChanged.AddListener(OnMusicVolumeChanged);
        SliderSound.onValueChanged.AddListener(OnSoundVolumeChanged);
    }

    private void OnMusicVolumeChanged(float volume)
    {
        ControllerPopupSettings.Instance.SetMusicVolume(volume);
    }

    private void OnSoundVolumeChanged(float volume)
    {
        ControllerPopupSettings.Instance.SetSoundFXVolume(volume);
    }

    private void OnToggleTapToMove(bool status)
    {
        // Each handler echoes the value onto its own toggle and forwards it, and the partner
        // toggle's handler maps its value inverted. When TapToMove turns on and Joystick turns
        // off, this sends TAP and OnToggleJoystick(false) also sends TAP, so the order of the two
        // events does not change the result.
        ToggleTapToMove.isOn = status;
        ControllerPopupSettings.Instance.SetMovementControls(status ? MovementType.TAP : MovementType.JOYSTICK);
    }

    private void OnToggleJoystick(bool status)
    {
        ToggleJoystick.isOn = status;
        ControllerPopupSettings.Instance.SetMovementControls(status ? MovementType.JOYSTICK : MovementType.TAP);
    }

    private void OnToggleLeftHandedControl(bool isLeft)
    {
        ToggleLeftHanded.isOn = isLeft;
        // Same inverted pairing for hand position: the left toggle turning off requests RIGHT.
        ControllerPopupSettings.Instance.SetControlUI(isLeft ? ButtonPositionType.LEFT : ButtonPositionType.RIGHT);
    }

    private void OnToggleRightHandedControl(bool isRight)
    {
        ToggleRightHanded.isOn = isRight;
        ControllerPopupSettings.Instance.SetControlUI(isRight ? ButtonPositionType.RIGHT : ButtonPositionType.LEFT);
    }

    private void OnToggleAlwaysMoveOn(bool status)
    {
        ToggleAlwaysMoveOn.isOn = status;
        ControllerPopupSettings.Instance.SetAlwaysMove(status);
    }

    private void OnToggleAlwaysMoveOff(bool status)
    {
        ToggleAlwaysMoveOff.isOn = status;
        // Inverted: the Off toggle turning on requests SetAlwaysMove(false), and turning off
        // requests true.
        ControllerPopupSettings.Instance.SetAlwaysMove(!status);
    }

    private void OnToggleVibrateOn(bool status)
    {
        ToggleVibrateOn.isOn = status;
        ControllerPopupSettings.Instance.SetVibration(status);
    }

    private void OnToggleVibrateOff(bool status)
    {
        ToggleVibrateOff.isOn = status;
        ControllerPopupSettings.Instance.SetVibration(!status);
    }

    private void OnToggleEveryplayFaceCamOn(bool status)
    {
        ToggleEveryplayFaceCamOn.isOn = status;
        ControllerPopupSettings.Instance.SetEveryplayFaceCam(status);
    }

    private void OnToggleEveryplayFaceCamOff(bool status)
    {
        ToggleEveryplayFaceCamOff.isOn = status;
        ControllerPopupSettings.Instance.SetEveryplayFaceCam(!status);
    }

    /// <summary>
    /// No listener is registered for these public actions in this class; each forwards a single
    /// action to the controller.
    /// </summary>
    public void OnToggleMobileSocialNetwork()
    {
        Debug.Log("MobileSocialNetwork ConnectConfig");
        ControllerPopupSettings.Instance.LoginToMobileSocialNetwork();
    }

	public void OnToggleFacebookConnect()
    {
        ControllerPopupSettings.Instance.LoginToFacebook();
    }

    public void OnToggleRestorePurchases()
    {
        ControllerPopupSettings.Instance.RestorePurchases();
    }

    public void OnShare()
    {
        ControllerPopupSettings.Instance.OnShare();
    }

    public void OnRateUs()
    {
        ControllerPopupSettings.Instance.OnRateUs();
    }

    public void OnPlayTutorial()
    {
        ControllerPopupSettings.Instance.PlayTutorial();
    }

    public void OnOpenSupport()
    {
        ControllerPopupSettings.Instance.OnOpenSupport();
    }

    public void OnCloseSettings()
    {
        ControllerPopupSettings.Instance.OnCloseSettings();
    }

    public void SetEveryplayFaceCam(bool enable)
    {
        // Sets both toggles so exactly one is on. For example, enable false turns On off and Off
        // on, and each resulting event asks the controller for false.
        ToggleEveryplayFaceCamOn.isOn = enable;
        ToggleEveryplayFaceCamOff.isOn = !enable;
    }

    public void SetVolumeLevel(float musicVol = 1.0f, float soundVol = 1.0f)
    {
        // The defaults of 1.0 set both sliders to full; a changed value fires the slider listener
        // and reaches the controller.
        SliderMusic.value = musicVol;
        SliderSound.value = soundVol;
    }

    public void SetControlType(MovementType mType)
    {
        // Turns on only the toggle that matches mType; a type that is neither JOYSTICK nor TAP
        // leaves both off.
        ToggleJoystick.isOn = mType == MovementType.JOYSTICK;
        ToggleTapToMove.isOn = mType == MovementType.TAP;
    }

    public void SetButtonPosition(ButtonPositionType type)
    {
        ToggleLeftHanded.isOn = type == ButtonPositionType.LEFT;
        ToggleRightHanded.isOn = type == ButtonPositionType.RIGHT;
    }

    public void SetAlwaysMoveOn(bool flag)
    {
        ToggleAlwaysMoveOn.isOn = flag;
        ToggleAlwaysMoveOff.isOn = !flag;
    }

    public void SetVibration(bool isOn)
    {
        ToggleVibrateOn.isOn = isOn;
        ToggleVibrateOff.isOn = !isOn;
    }

    public void OnFacebookLoggedIn(bool isLoggedIn)
    {
        // The login prompt shows only while the player is not logged in.
        FacebookLoginObject.SetActive(!isLoggedIn);
    }

    public void OnSocialLoggedIn(bool isLoggedIn)
    {
        SocialLoginObject.SetActive ( !isLoggedIn );
    }

    public void SwitchRestorePurchaseOff()
    {
        // Swaps the restore-purchases entry for the share entry.
        RestorePurchaseObject.SetActive(false);
        ShareObject.SetActive(true);
    }

    public void SetEveryplaySupported(bool isSupport)
    {
        // Hides the label's parent, which takes down the whole face-cam row, including its toggles
        // if they share that parent.
        EveryplayFaceCamText.transform.parent.gameObject.SetActive(isSupport);
    }
}
