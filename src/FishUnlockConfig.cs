/*
 * Serializable data for unlocking a fish: its cost, its currency, and whether a sign-in to the
 * platform's game service is also required. When that flag is set, it builds a localized unlock
 * message.
 */
using EatMe.Character;
using SmartLocalization;
using UnityEngine;

[System.Serializable]
public class FishUnlockConfig
{
    const string gamecenter_key = "FishUnlock_GameCenter";
    public FishType fishType;
    public CurrencyType currencyType;
    public int cost;
    public bool loginGameCenter;
    public string platform
    {
        get
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                return LanguageManager.Instance.GetTextValue("GooglePlay");
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                return LanguageManager.Instance.GetTextValue("GameCenter");
            }
            // Editor and other platforms get this fixed, untranslated name.
            return "GAME_SERVICE";
        }
    }
    public string unlockString
    {
        get
        {
            // Puts the platform's service name into the localized template, such as the GooglePlay
            // text on Android. Returns empty when no sign-in is required.
            return loginGameCenter ? string.Format(localizationString, platform) : string.Empty;
        }
    }
    public string localizationString
    {
        get
        {
            return LanguageManager.Instance.GetTextValue(loginGameCenter ? gamecenter_key : string.Empty);
        }
    }
}
