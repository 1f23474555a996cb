using SmartLocalization;
using UnityEngine;
using Calleza.Enums;

namespace EatMe.FishBowl
{
    public static class ItemNameHelper
    {
        const string ITEM_NAME_FORMAT = "ItemName_{0}";

        /// <summary>
        /// Item name is transformed from item template id.
        /// It is used to get corresponding localized name
        /// </summary>
        /// <returns>The item name.</returns>
        /// <param name="itemTemplateId">Item template id.</param>
        public static string ToItemNameStr (this int itemTemplateId)
        {
            // If the lookup returns null, the template id's digits are shown instead; id 42 looks
            // up "ItemName_42" and falls back to "42".
            return LanguageManager.Instance.GetTextValue (string.Format (ITEM_NAME_FORMAT, itemTemplateId)) ?? itemTemplateId.ToString();
        }
    }
}
