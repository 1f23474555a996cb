using UnityEngine;
using Calleza.Enums;
using BranoVex.Util;
using UnityEngine.UI;
using SmartLocalization;
using TMPro;

namespace EatMe.FishCollection
{
	/// <summary>
	/// Displays the attributes of a fish as a skill to the player.
	/// </summary>
	public class SkillAttributesView : MonoBehaviour
	{
		/// <summary> 
		/// The icon referring to the certain type of attribute. 
		/// </summary>
		public Image SkillIcon;
		/// <summary> 
		/// The name of the attribute. 
		/// </summary>
		public Text SkillTitle;
		/// <summary> 
		/// The value of the attribute. 
		/// </summary>
		public TextMeshProUGUI SkillValue;

		/// <summary>
		/// Refreshes the information with the given attribue type and value for a skill.
		/// </summary>
		/// <param name="type">The type of the attribute which needs to be displayed.</param>
		/// <param name="value">The value of the attribute which needs to be displayed.</param>
		public void SetAttributes(SkillAttributesType type, float value)
		{
			// Attribute rows are always shown, whatever their type; only the stat overload can
			// hide the view.
			gameObject.SetActive(true);
			UpdateAttributes(GetIcon(type), GetTitle(type), GetValue(type, value));
		}

        public void SetAttributes(SkillStatType type, float value)
        {
            // NONE hides the view, but the fields below are still filled in, so the same view can
            // be reused when a later stat is set.
            gameObject.SetActive(type != SkillStatType.NONE);
            UpdateAttributes(GetIcon(type), GetTitle(type), GetValue(type, value));
        }

        /// <summary>
        /// Updates the view of the skill attribute with the given values.
        /// </summary>
        /// <param name="sprite">The icon for the attribute.</param>
        /// <param name="title">The title for the attribute.</param>
        /// <param name="value">The value of the attribute.</param>
        protected void UpdateAttributes(Sprite sprite, string title, string value)
		{
			// All three UI references must be assigned in the inspector before any SetAttributes
			// call.
			SkillIcon.sprite = sprite;
			SkillTitle.text = title;
			SkillValue.text = value;
		}

		/// <returns>The sprite associated with the given attribute type.</returns>
		/// <param name="type">The attribute type which should be converted to a sprite for the display.</param>
		protected Sprite GetIcon(SkillAttributesType type)
		{
			return Singleton<ResourcesService>.Instance.GetSkillAttributeIcon(type);
		}

        protected Sprite GetIcon(SkillStatType type)
        {
            return Singleton<ResourcesService>.Instance.GetSkillAttributeIcon(type);
        }

        /// <returns>The name of the attribute type as displayable string.</returns>
        /// <param name="type">The attribute type of which the title should be returned.</param>
        protected string GetTitle(SkillAttributesType type)
		{
			switch(type) {
			case SkillAttributesType.COOLDOWN:
				return LanguageManager.Instance.GetTextValue("FishStats_Cooldown");
			case SkillAttributesType.FOODCOST:
				return LanguageManager.Instance.GetTextValue("FishStats_Cost");
			default:
				return type.ToString();
			}
		}

        protected string GetTitle(SkillStatType type)
        {
            switch (type)
            {
                case SkillStatType.DMG:
                    return LanguageManager.Instance.GetTextValue("FishStats_Damage");
                case SkillStatType.DISTANCE:
                    return LanguageManager.Instance.GetTextValue("FishStats_Distance");
                case SkillStatType.EFFECT_RANGE:
                    return LanguageManager.Instance.GetTextValue("FishStats_Range");
                case SkillStatType.EFFECT_TIME:
                    return LanguageManager.Instance.GetTextValue("FishStats_Lasts");
                case SkillStatType.SPEED:
                    return LanguageManager.Instance.GetTextValue("FishStats_Multiplier");
                case SkillStatType.SIZE:
                    return LanguageManager.Instance.GetTextValue("FishStats_Size");
                case SkillStatType.CHARGING_TIME:
                    return LanguageManager.Instance.GetTextValue("FishStats_Charging");
                // Any stat without a case here, including NONE, shows its raw enum name, which is
                // not localized.
                default:
                    return type.ToString();
            }
        }

        /// <returns>The value of the attribute type which should be displayed.</returns>
        /// <param name="type">The attribute from which the value should be returned.</param>
        /// <param name="value">The numeric value of the attribute which should be displayed.</param>
        protected string GetValue(SkillStatType type, float value)
        {
            switch (type)
            {
                case SkillStatType.DMG:
                    // The value is a fraction, so 1.5 shows as "150%".
                    return string.Format("{0}%", (value * 100));
                case SkillStatType.DISTANCE:
                    return string.Format("{0}", value);
                case SkillStatType.EFFECT_RANGE:
                    return string.Format("{0}", value);
                case SkillStatType.EFFECT_TIME:
                    // The " Sec" and "%" suffixes are literal text and are not looked up through
                    // LanguageManager like the titles.
                    return string.Format("{0} Sec", value);
                case SkillStatType.SPEED:
                    return string.Format("{0}", value);
                case SkillStatType.SIZE:
                    return string.Format("{0}%", value * 100);
                case SkillStatType.CHARGING_TIME:
                    return string.Format("{0} Sec", value);
                default:
                    // This uses the current culture's number format, like the string.Format calls
                    // above.
                    return value.ToString();
            }
        }

        protected string GetValue(SkillAttributesType type, float value)
        {
            switch (type)
            {
                case SkillAttributesType.COOLDOWN:
                    // The cast truncates toward zero, so 2.9 shows as "2 Sec"; fractional seconds
                    // are never shown.
                    return string.Format("{0} Sec", (int)value);
                case SkillAttributesType.FOODCOST:
                    // Food cost is taken as already being a percentage: 25 shows as "25%", while
                    // DMG and SIZE scale a fraction (0.25 becomes "25%").
                    return string.Format("{0}%", (int)value);
                default:
                    return value.ToString();
            }
        }
    }
}
