/*
 * Shows a popup offering a bonus for logging in with Facebook. Show fills the texts, stores the
 * current UTC time in ticks under LAST_FB_ADS_DATE and then opens the popup. One button starts the
 * Facebook connection and hides the popup, and the other closes it.
 */
using System;
using EatMe.Config;
using UnityEngine;
using UnityEngine.UI;
using BranoVex.Auth;
using EatMe.Popup;
using BranoVex.Util;
using EatMe.Scripts.Util;
using SmartLocalization;

public class ControllerPopupLoginFBAds : PopupController<ControllerPopupLoginFBAds>
{
    public Button ButtonLoginFacebook;
    public Button ButtonCancel;
    public Text TextTitle;
    public Text TextMessage;
    public Text TextLoginFacebook;

    protected override void Awake()
    {
        ButtonLoginFacebook.onClick.AddListener(OnRequestLoginFacebook);
        ButtonCancel.onClick.AddListener(Close);
        base.Awake();
    }

    protected void Localization()
    {
        // The title string is a format pattern whose placeholder receives the FB_CONNECT_BONUS
        // config value.
        TextTitle.text = string.Format(LanguageManager.Instance.GetTextValue("PopupFBAdsTitle"), MonoSingleton<ConfigService>.Instance.GetConfigInt(ConfigNames.FB_CONNECT_BONUS));
        TextMessage.text = LanguageManager.Instance.GetTextValue("PopupFBAdsMessage");
        TextLoginFacebook.text = LanguageManager.Instance.GetTextValue("PopupFBAdsLogin");
    }

    public override void Show()
    {
        Localization();
        PlayerPrefs.SetString("LAST_FB_ADS_DATE", DateTime.UtcNow.Ticks.ToString());
        base.Show();
    }

    void OnRequestLoginFacebook()
    {
        MonoSingleton<LoginService>.Instance.ConnectToFacebook();
        Hide();
    }

    void Close()
    {
        // Cancel closes through PopupManager, whereas the login path calls Hide directly.
        MonoSingleton<PopupManager>.Instance.Close<ControllerPopupLoginFBAds>();
    }
}
