/*
 * Shows a skill's details in a popup. Awake wires both close buttons to one event and caches the
 * localized labels. DisplaySkillInfo maps the packet's fields onto parameter rows, and for each of
 * the two property rows it picks a title, icon and value format from that row's stat type. A close
 * click only raises OnCloseClickedEvent, so hiding the popup is left to whoever subscribes.
 */
using System;
using UnityEngine;
using BranoVex.Util;
using UnityEngine.UI;
using Calleza.Packets;
using Calleza.Enums;
using SmartLocalization;

public class SkillInfoPopupView : MonoBehaviour, IView
{
#region Fields
	public Button CloseButton;
	public Button BlackBGButton;

	public FishStatsParamView SkillParamsView;
	public FishStatsParamView CostParamsView;
	public FishStatsParamView CooldownParamsView;

	public FishStatsParamView Property1ParamsView;
	public FishStatsParamView Property2ParamsView;

    public Text DsecTitle;
    public Text DescText;
    public Text SkillLv;

    public Sprite chargingSprite;
    public Sprite damageSprite;
    public Sprite distanceSprite;
    public Sprite lastsSprite;
    public Sprite multiplierSprite;
    public Sprite rangeSprite;
    public Sprite growSprite;
    public Sprite shrinkSprite;

    /// <summary>
    /// These localized labels are filled once in Localization and are read by both stat-type
    /// switches in DisplaySkillInfo.
    /// </summary>
    private string damageString;
    private string chargingString;
    private string distanceString;
    private string lastsString;
    private string multiplierString;
    private string rangeString;
    private string sizeString;
#endregion

#region Methods
public SkillInfoPopupView()
{ }

public event Action OnCloseClickedEvent;

void Awake()
{
	// The close button and the dark background both raise the same close event.
	CloseButton.onClick.AddListener(OnCloseClicked);
	BlackBGButton.onClick.AddListener(OnCloseClicked);
	Localization ();
}

/// <summary>
/// In the shown code this is called only from Awake. Labels therefore keep the language that was
/// active when the view woke.
/// </summary>
private void Localization()
{
    SkillParamsView.SetTitle(LanguageManager.Instance.GetTextValue ("FishStats_Skill"));
    CostParamsView.SetTitle(LanguageManager.Instance.GetTextValue ("FishStats_Cost"));
    CooldownParamsView.SetTitle(LanguageManager.Instance.GetTextValue ("FishStats_Cooldown"));
    chargingString = LanguageManager.Instance.GetTextValue ("FishStats_Charging");
    damageString = LanguageManager.Instance.GetTextValue ("FishStats_Damage");
    lastsString = LanguageManager.Instance.GetTextValue ("FishStats_Lasts");
    distanceString = LanguageManager.Instance.GetTextValue ("FishStats_Distance");
    rangeString = LanguageManager.Instance.GetTextValue ("FishStats_Range");
    sizeString = LanguageManager.Instance.GetTextValue ("FishStats_Size");
    multiplierString = LanguageManager.Instance.GetTextValue ("FishStats_Multiplier");
    DsecTitle.text = LanguageManager.Instance.GetTextValue ("SkillInfoPopup_DescTitle");
}
void OnCloseClicked()
{
	// The check avoids a NullReferenceException when no listener is subscribed.
	if (OnCloseClickedEvent != null)
	{
		OnCloseClickedEvent();
	}
}

public void DisplaySkillInfo(SM_SKILL_INFO skill)
{
	// Both property rows are switched back on first, because an earlier call may have hidden them
	// through a default branch.
	Property1ParamsView.gameObject.SetActive(true);
	Property2ParamsView.gameObject.SetActive(true);
	SkillParamsView.SetValue(skill.name);
	SkillParamsView.SetSprite(Singleton<ResourcesService>.Instance.GetSkillIconSprite(skill.skillType));
	// foodCostMod is shown as a percentage: 0.25 becomes "25%".
	CostParamsView.SetValueFormat("{0}%", skill.foodCostMod * 100f);
	// Converts milliseconds to seconds for display: 3000 becomes "3 Sec".
	CooldownParamsView.SetValueFormat("{0} Sec", skill.cooldownMs / 1000);
    SkillLv.text = string.Format("Lv {0}", skill.skillLvl);
    DescText.text = skill.description;
    // The first stat type sets the label, icon and format for row one. DMG and SIZE values are
    // multiplied by 100 to show as percentages, for example 0.15 becomes "15%". The other types
    // show the raw value, with " Sec" added for time-based stats.
    switch (skill.statType)
    {
        case SkillStatType.DMG:
            Property1ParamsView.SetTitle(damageString);
            Property1ParamsView.SetSprite(damageSprite);
            Property1ParamsView.SetValueFormat("{0}%", skill.statValue * 100f);
            break;
        case SkillStatType.DISTANCE:
            Property1ParamsView.SetTitle(distanceString);
            Property1ParamsView.SetSprite(distanceSprite);
            Property1ParamsView.SetValueFormat("{0}", skill.statValue);
            break;
        case SkillStatType.EFFECT_RANGE:
            Property1ParamsView.SetTitle(rangeString);
            Property1ParamsView.SetSprite(rangeSprite);
            Property1ParamsView.SetValueFormat("{0}", skill.statValue);
            break;
        case SkillStatType.EFFECT_TIME:
            Property1ParamsView.SetTitle(lastsString);
            Property1ParamsView.SetSprite(lastsSprite);
            Property1ParamsView.SetValueFormat("{0} Sec", skill.statValue);
            break;
        case SkillStatType.SPEED:
            Property1ParamsView.SetTitle(multiplierString);
            Property1ParamsView.SetSprite(multiplierSprite);
            Property1ParamsView.SetValueFormat("{0}", skill.statValue);
            break;
        case SkillStatType.SIZE:
            Property1ParamsView.SetTitle(sizeString);
            // A size value above 1 gets the grow icon, and 1 or below gets the shrink icon. So 1.2
            // shows grow with "120%", and 0.8 shows shrink with "80%".
            Property1ParamsView.SetSprite(skill.statValue > 1 ? growSprite : shrinkSprite);
            Property1ParamsView.SetValueFormat("{0}%", skill.statValue*100f);
            break;
        case SkillStatType.CHARGING_TIME:
            Property1ParamsView.SetTitle(chargingString);
            Property1ParamsView.SetSprite(chargingSprite);
            Property1ParamsView.SetValueFormat("{0} Sec", skill.statValue);
            break;
        // Any stat type without a case hides row one completely instead of showing stale data.
        default:
            Property1ParamsView.gameObject.SetActive(false);
            break;
    }

    // Uses the same mapping as the first switch, but reads statType2 and statValue2 for row two. A
    // change to one switch should be made in the other as well, so the rows stay consistent.
    switch (skill.statType2)
    {
        case SkillStatType.DMG:
            Property2ParamsView.SetTitle(damageString);
            Property2ParamsView.SetSprite(damageSprite);
            Property2ParamsView.SetValueFormat("{0}%", skill.statValue2 * 100f);
            break;
        case SkillStatType.DISTANCE:
            Property2ParamsView.SetTitle(distanceString);
            Property2ParamsView.SetSprite(distanceSprite);
            Property2ParamsView.SetValueFormat("{0}", skill.statValue2);
            break;
        case SkillStatType.EFFECT_RANGE:
            Property2ParamsView.SetTitle(rangeString);
            Property2ParamsView.SetSprite(rangeSprite);
            Property2ParamsView.SetValueFormat("{0}", skill.statValue2);
            break;
        case SkillStatType.EFFECT_TIME:
            Property2ParamsView.SetTitle(lastsString);
            Property2ParamsView.SetSprite(lastsSprite);
            Property2ParamsView.SetValueFormat("{0} Sec", skill.statValue2);
            break;
        case SkillStatType.SPEED:
            Property2ParamsView.SetTitle(multiplierString);
            Property2ParamsView.SetSprite(multiplierSprite);
            Property2ParamsView.SetValueFormat("{0}", skill.statValue2);
            break;
        // Follows the same grow or shrink threshold at 1 as row one.
        case SkillStatType.SIZE:
            Property2ParamsView.SetTitle(sizeString);
            Property2ParamsView.SetSprite(skill.statValue2 > 1 ? growSprite : shrinkSprite);
            Property2ParamsView.SetValueFormat("{0}%", skill.statValue2 * 100f);
            break;
        case SkillStatType.CHARGING_TIME:
            Property2ParamsView.SetTitle(chargingString);
            Property2ParamsView.SetSprite(chargingSprite);
            Property2ParamsView.SetValueFormat("{0} Sec", skill.statValue2);
            break;
        // An unmapped statType2 hides row two. The next DisplaySkillInfo call switches it back on.
        default:
            Property2ParamsView.gameObject.SetActive(false);
            break;
    }
}

#endregion
}
