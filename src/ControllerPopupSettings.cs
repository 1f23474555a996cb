/*
 * Drives the settings popup: when shown it copies stored player preferences into the view, and it
 * writes each user change back through ConfigService, applying volumes to AudioService at once.
 * Volume setters only raise dirty flags; OnCloseSettings sends the matching analytics events,
 * clears the flags and hides the popup. Awake subscribes to login and face-cam permission events
 * so the view follows connection and permission state. Support requests become a mailto URL
 * carrying device and player details, and sharing hides the popup, then captures the screen
 * through a deferred task and shares it as a PNG.
 */
using EatMe.Analytics;
using EatMe.Config;
using EatMe.Movement;
using EatMe.Scripts.GameData;
using EatMe.UI.Game;
using EatMe.UI.Generic;
using EatMe.UI.Lobby_2_0;
using EatMe.Util;
using Facebook.Unity;
using Calleza.Enums;
using BranoVex.Auth;
using BranoVex.Network;
using BranoVex.Share;
using BranoVex.Util;
using BranoVex.Util.Extension;
using System.Text;
using BranoVex.RateUs;
using BranoVex.InAppPurchase;
using EatMe.Scripts.Util;
using EatMe.Tutorial;
using BranoVex.Audio;
using BranoVex.Util.TaskManager;
using UnityEngine;

public class ControllerPopupSettings : PopupViewController<ControllerPopupSettings, SettingsView>, IPopupController
{
    /// <summary>
    /// Labels for the support email's diagnostics block; each line is written as label, one space,
    /// then the value.
    /// </summary>
    private const string DEVICE_NAME = "Device Name:";
    private const string DEVICE_ID = "Device Id:";
    private const string PLAYER_ID = "Player Id:";
    private const string DEVICE_MODEL = "Device Model:";
    private const string SUBJECT = "Calleza Eat Me! Support";
    private const string TEXT = "";
    /// <summary>
    /// Markers that fence the diagnostics block in the email body, keeping it apart from the text
    /// above it.
    /// </summary>
    private const string START_DO_NOT_MODIFY = "==== DO NOT MODIFY BELOW =======";
    private const string END_DO_NOT_MODIFY = "================================";
    private GenericPopupTextKeys FB_LOGOUT_KEY = new GenericPopupTextKeys("GenericPopup_FBLoggedOutTitle", "GenericPopup_FBLoggedOutMessage", "Button_Ok", "Default_Cancel");

    /// <summary>
    /// Dirty flags set by the volume setters and cleared in OnCloseSettings, so each volume is
    /// reported at most once per close however many times it changed.
    /// </summary>
    private bool musicChanged;
    private bool soundFxChanged;

    private string DeviceName
    {
        get { return SystemInfo.deviceName; }
    }

    private string DeviceModel
    {
        get { return SystemInfo.deviceModel; }
    }

    private string DeviceId
    {
        get { return Server.INSTANCE.AuthServer.GetDeviceId(); }
    }

    /// <summary>
    /// True unless the configured ad interval is exactly -1; any other value, including 0, counts
    /// as enabled.
    /// </summary>
    private bool IsAdsEnabled
    {
        get { return MonoSingleton<ConfigService>.Instance.GetConfigFloat(ConfigNames.SHOW_AD_EVENT_INTERVAL_SECONDS) != -1; }
    }

    /// <summary>
    /// Subscribes once to login and face-cam permission events, and passes the recording service's
    /// support flag to the view.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        MonoSingleton<LoginService>.Instance.OnConnectedToSocialNetwork += OnConnectedToSocialNetwork;
        MonoSingleton<LoginService>.Instance.OnFacebookConnectUpdate += OnFacebookConnected;
        Singleton<EveryplayService>.Instance.OnFaceCamRecordingPermissionEvent += OnFaceCamRecordingPermission;
        View.SetEveryplaySupported(Singleton<EveryplayService>.Instance.IsSupported);
    }

    /// <summary>
    /// Shows the popup first, then refreshes player id, stored preferences and the restore-purchase
    /// button, so each opening reflects values changed elsewhere since the last one.
    /// </summary>
    public void ShowSettings()
    {
        base.Show();
        UpdatePlayerProfileData();
        UpdateVolumeAndControls();
        SwitchRestorepurchase();
    }

    public void HideSettings()
    {
        base.Hide();
    }

    /// <summary>
    /// Persists the face-cam choice and applies it to the recording service;
    /// OnFaceCamRecordingPermission also calls this to force it off.
    /// </summary>
    public void SetEveryplayFaceCam(bool enable)
    {
        MonoSingleton<ConfigService>.Instance.SetPlayerPref(ConfigNames.EVERYPLAY_FACE_CAM_ENABLE, enable);
        Singleton<EveryplayService>.Instance.FaceCamEnable(enable);
    }

    /// <summary>
    /// Like the other toggle setters, this stores the choice as a player pref and plays the tap
    /// sound; it does not touch the view.
    /// </summary>
    public void SetMovementControls (MovementType control)
    {
        MonoSingleton<ConfigService>.Instance.SetPlayerPref(ConfigNames.DEFAULT_CONTROLS, control);
        MonoSingleton<AudioService>.Instance.PlaySoundFx(Sound.ButtonTap);
    }

    public void SetAlwaysMove(bool isOn)
    {
        MonoSingleton<ConfigService>.Instance.SetPlayerPref(ConfigNames.DEFAULT_ALWAYS_MOVE, isOn);
        MonoSingleton<AudioService>.Instance.PlaySoundFx(Sound.ButtonTap);
    }

    public void SetVibration(bool isOn)
    {
        MonoSingleton<ConfigService>.Instance.SetPlayerPref(ConfigNames.DEFAULT_VIBRATION, isOn);
        MonoSingleton<AudioService>.Instance.PlaySoundFx(Sound.ButtonTap);
    }

    private void UpdatePlayerProfileData()
    {
        View.SetPlayerId(GameDataContainer.PlayerData.PlayerId);
    }

    public void SetControlUI(ButtonPositionType uiType)
    {
        MonoSingleton<ConfigService>.Instance.SetPlayerPref(ConfigNames.DEFAULT_BUTTON_POSITION, uiType);
        MonoSingleton<AudioService>.Instance.PlaySoundFx(Sound.ButtonTap);
    }

    /// <summary>
    /// Applies the volume immediately and marks it dirty for OnCloseSettings; unlike the toggle
    /// setters it plays no tap sound.
    /// </summary>
    public void SetMusicVolume(float volume)
    {
        MonoSingleton<ConfigService>.Instance.SetPlayerPref(ConfigNames.DEFAULT_MUSIC_VOLUME, volume);
        MonoSingleton<AudioService>.Instance.SetVolumeBG(volume);
        musicChanged = true;
    }

    public void SetSoundFXVolume(float volume)
    {
        MonoSingleton<ConfigService>.Instance.SetPlayerPref(ConfigNames.DEFAULT_SOUND_VOLUME, volume);
        MonoSingleton<AudioService>.Instance.SetVolumeSFX(volume);
        soundFxChanged = true;
    }

    public void LoginToMobileSocialNetwork()
    {
        MonoSingleton<AudioService>.Instance.PlaySoundFx(Sound.ButtonTap);
        MonoSingleton<LoginService>.Instance.LoginToSocialPlatform();
    }

    /// <summary>
    /// Works as a toggle: disconnects when the Facebook SDK reports a logged-in session, otherwise
    /// starts a connect and records the attempt. The view is updated later through
    /// OnFacebookConnected.
    /// </summary>
    public void LoginToFacebook()
    {
        MonoSingleton<AudioService>.Instance.PlaySoundFx(Sound.ButtonTap);
        if (FB.IsLoggedIn)
        {            
            MonoSingleton<LoginService>.Instance.DisconnectFacebook();
        }
        else
        {
            MonoSingleton<LoginService>.Instance.ConnectToFacebook();
            Singleton<AnalyticsService>.Instance.SendEvent(AnalyticEvent.ATTEMPT_CONNECT_FB_FROM_LOBBY);
        }
    }

    public void RestorePurchases()
    {
        Singleton<AnalyticsService>.Instance.SendEvent(AnalyticEvent.RESTORE_PURCHASES);
        MonoSingleton<ServiceIAP>.Instance.RestorePurchases();
        MonoSingleton<AudioService>.Instance.PlaySoundFx(Sound.ButtonTap);
    }

    public void OnRateUs()
    {
        Singleton<ServiceRateUs>.Instance.RateUs();
        MonoSingleton<AudioService>.Instance.PlaySoundFx(Sound.ButtonTap);
    }

    /// <summary>
    /// Closes settings before resetting the tutorial, which also sends any pending volume
    /// analytics.
    /// </summary>
    public void PlayTutorial()
    {
        Singleton<AnalyticsService>.Instance.SendEvent(AnalyticEvent.REWATCH_TUTORIAL);
        MonoSingleton<AudioService>.Instance.PlaySoundFx(Sound.ButtonTap);
        OnCloseSettings();
        Singleton<TutorialStateService>.Instance.ResetTutorial();
    }

    public void OnOpenSupport()
    {
        Singleton<AnalyticsService>.Instance.SendEvent(AnalyticEvent.CONTACT_SUPPORT);
        EmailSupport(GameDataContainer.PlayerData.PlayerId);
        MonoSingleton<AudioService>.Instance.PlaySoundFx(Sound.ButtonTap);
    }

    /// <summary>
    /// Reads the stored value at close time, so only the final level is reported. Example: moving
    /// music from 1.0 to 0.3 and then 0.6 sends a single event carrying 0.6.
    /// </summary>
    public void OnCloseSettings()
    {
        MonoSingleton<AudioService>.Instance.PlaySoundFx(Sound.ButtonTap);

        if (musicChanged)
        {
            Singleton<AnalyticsService>.Instance.SendEvent(AnalyticEvent.MUSIC_VOLUME_STATE_UPDATED, MonoSingleton<ConfigService>.Instance.GetConfigFloat(ConfigNames.DEFAULT_MUSIC_VOLUME));
            musicChanged = false;
        }

        if (soundFxChanged)
        {
            Singleton<AnalyticsService>.Instance.SendEvent(AnalyticEvent.MUSIC_VOLUME_STATE_UPDATED, MonoSingleton<ConfigService>.Instance.GetConfigFloat(ConfigNames.DEFAULT_SOUND_VOLUME));
            soundFxChanged = false;
        }
        base.Hide();
    }

    /// <summary>
    /// Builds the body as the opening text, three line breaks, then the marked block with device
    /// id, player id, device name and model, one per line.
    /// </summary>
    private void EmailSupport(long playerId = 0)
    {
        var body = new StringBuilder()
                    .Append(TEXT)
                    .AppendLine()
                    .AppendLine()
                    .AppendLine()
                    .Append(START_DO_NOT_MODIFY)
                    .AppendLine()
                    .AppendFormat("{0} {1}", DEVICE_ID, DeviceId)
                    .AppendLine()
                    .AppendFormat("{0} {1}", PLAYER_ID, playerId)
                    .AppendLine()
                    .AppendFormat("{0} {1}", DEVICE_NAME, DeviceName)
                    .AppendLine()
                    .AppendFormat("{0} {1}", DEVICE_MODEL, DeviceModel)
                    .AppendLine()
                    .Append(END_DO_NOT_MODIFY)
                    .ToString();
        Email(body);
    }

    /// <summary>
    /// Subject and body are URL-escaped so spaces, line breaks and symbols survive in the mailto
    /// query; the address from SupportConfig is inserted unescaped. Application.OpenURL hands the
    /// result to the platform's mail handler.
    /// </summary>
    private void Email(string body)
    {
        string mailto = new StringBuilder()
            .AppendFormat("mailto:{0}?subject={1}&body={2}", MonoSingleton<ConfigService>.Instance.SupportConfig.EmailAddress, SUBJECT.EscapeURL(), body.EscapeURL())
            .ToString();
        Application.OpenURL(mailto);
    }

    /// <summary>
    /// Pushes every stored setting into the view; the enum settings are read back with
    /// GetConfigEnum, matching the enum values the setters stored.
    /// </summary>
    private void UpdateVolumeAndControls()
    {
        View.SetVolumeLevel(MonoSingleton<ConfigService>.Instance.GetConfigFloat(ConfigNames.DEFAULT_MUSIC_VOLUME), MonoSingleton<ConfigService>.Instance.GetConfigFloat(ConfigNames.DEFAULT_SOUND_VOLUME));
        View.SetControlType(MonoSingleton<ConfigService>.Instance.GetConfigEnum<MovementType>(ConfigNames.DEFAULT_CONTROLS));
        View.SetAlwaysMoveOn(MonoSingleton<ConfigService>.Instance.GetConfigBool(ConfigNames.DEFAULT_ALWAYS_MOVE));
        View.SetButtonPosition(MonoSingleton<ConfigService>.Instance.GetConfigEnum<ButtonPositionType>(ConfigNames.DEFAULT_BUTTON_POSITION));
        View.SetVibration(MonoSingleton<ConfigService>.Instance.GetConfigBool(ConfigNames.DEFAULT_VIBRATION));
        View.SetEveryplayFaceCam(MonoSingleton<ConfigService>.Instance.GetConfigBool(ConfigNames.EVERYPLAY_FACE_CAM_ENABLE));
    }

    private void OnFacebookConnected(bool isLoggedIn)
    {
        View.OnFacebookLoggedIn(isLoggedIn);
    }

    private void OnConnectedToSocialNetwork()
    {
        View.OnSocialLoggedIn(MonoSingleton<LoginService>.Instance.IsLoggedInToSocialService);
    }

    /// <summary>
    /// Only hides the restore-purchase button, when the ad interval is -1; when ads are enabled the
    /// button is left in whatever state the view has.
    /// </summary>
    private void SwitchRestorepurchase()
    {
        if (!IsAdsEnabled)
        {
            View.SwitchRestorePurchaseOff();
        }
    }

    /// <summary>
    /// Hides the popup and defers the capture through the task manager, so the screenshot is taken
    /// after the hide has had time to take effect.
    /// </summary>
    public void OnShare()
    {
        HideSettings();

        MonoSingleton<UnityTaskManager>.Instance.AddTask(() => { StartShareImage(); }, 100);
    }

    /// <summary>
    /// Copies the full screen from the active render target into an RGB24 texture without mipmaps;
    /// Apply uploads the pixels before PNG encoding, and the bytes are shared with a fixed message.
    /// </summary>
    private void StartShareImage()
    {
        Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        tex.Apply();
        Share.ShareImage(tex.EncodeToPNG(), "Come to eat me! https://app.adjust.com/q9tybo");
    }

    /// <summary>
    /// Acts only on a denial: it stores and applies false and unticks the view toggle. A grant
    /// leaves the user's setting unchanged.
    /// </summary>
    private void OnFaceCamRecordingPermission(bool permission)
    {
        if (!permission)
        {
            SetEveryplayFaceCam(permission);
            View.SetEveryplayFaceCam(permission);
        }
    }
}
