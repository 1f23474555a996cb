/*
 * Builds localized bonus text from the bonus type, level, multiplier and lock state. Lookup keys
 * are formed from the enum name. SOUND_FX_UPGRADE uses keys that include the level, and other
 * types use a generic key plus a Roman level suffix.
 */
using UnityEngine;
using Calleza.Enums;
using EatMe.FishCollection;
using SmartLocalization;

namespace EatMe.FishCollection
{
    public class FishBonusInfo
    {
        const string BONUS_NAME_KEY = "BonusName_{0}";
        const string BONUS_DESC_KEY = "BonusDesc_{0}";
        const string SPECIFIC_BONUS_NAME_KEY = "BonusName_{0}_{1}";
        const string SPECIFIC_BONUS_DESC_KEY = "BonusDesc_{0}_{1}";
        const string UNLOCK_AT_LEVEL_KEY = "BonusUnlockAtLevel";
        const string BONUS_NAME_FORMAT = "{0} {1}";
        
        public BonusType bonusType;
        public float bonusMod;
        public bool IsLocked;
        public int UnlockAtLevel;
        public int BonusLevel;

        static readonly string[] BonusLevelsInRome = { "I", "II", "III" };
        string GetRomeBonusLevel() {
            return BonusLevel >= 0 && BonusLevel < BonusLevelsInRome.Length ? BonusLevelsInRome [BonusLevel] : string.Empty;
        }

        public string BonusName { get {
            if (bonusType == BonusType.SOUND_FX_UPGRADE) {
                return LanguageManager.Instance.GetTextValue (string.Format (SPECIFIC_BONUS_NAME_KEY, bonusType, BonusLevel));
            }
                // For example, level 1 looks up BonusName_ with the type name appended and adds "
                // II".
                return string.Format ( BONUS_NAME_FORMAT, LanguageManager.Instance.GetTextValue (string.Format (BONUS_NAME_KEY, bonusType)), GetRomeBonusLevel ());
        }}
		public string BonusDesc { get {
			if (IsLocked) {
				string unlockBonusDesc = LanguageManager.Instance.GetTextValue (UNLOCK_AT_LEVEL_KEY);
				// The localized text is a format string whose {0} receives UnlockAtLevel. An empty
				// lookup skips formatting.
				return string.IsNullOrEmpty (unlockBonusDesc) ? string.Empty :
                        string.Format (unlockBonusDesc, UnlockAtLevel);
			} else {
                    if (bonusType == BonusType.SOUND_FX_UPGRADE) {
                        return LanguageManager.Instance.GetTextValue (string.Format (SPECIFIC_BONUS_DESC_KEY, bonusType, BonusLevel));
                    }
				string bonusDesc = LanguageManager.Instance.GetTextValue (string.Format (BONUS_DESC_KEY, bonusType));
				// bonusMod fills {0} in the type's description text.
				return string.IsNullOrEmpty (bonusDesc) ? string.Empty :
					string.Format (bonusDesc, bonusMod);
			}
		}}
    }
}
