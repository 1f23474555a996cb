/*
 * Fills a UI Text with the current language's string for the key, formatted with the given
 * arguments.
 */
using BranoVex.Util;
 using SmartLocalization;
using UnityEngine;
 using UnityEngine.UI;

namespace TelreVel.Localization
{
    [RequireComponent(typeof(Text))]
    public class LWCLocalizedText : LocalizedText
    {
        public void UpdateParams(params object[] args)
        {
            uiText.text = string.Format(LanguageManager.Instance.GetTextValue(localizedKey), args);
        }
    }
}
