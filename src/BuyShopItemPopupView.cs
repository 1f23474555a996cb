using UnityEngine.UI;
using System;
using UnityEngine;
using EatMe.UI;
using SmartLocalization;
using TMPro;
using EatMe.FishBowl;
using Calleza.Packets;
using Calleza.Enums;
using BranoVex.Util;
using System.Linq;
using Debug = UnityEngine.Debug;

/// <summary>
/// Popup offering a fish bowl. It shows the rarity image and name, the reward rows the bowl may
/// give, and the cost to open it now.
/// </summary>
public class BuyShopItemPopupView : MonoBehaviour, IView {

    public EatMe.UI.Bubble.BubbleMsgViewData BubbleDefaultData;
	public Text fishName;
	public FishBowlRewardValueView GoldView;
	public FishBowlRewardValueView UncommonView;
	public FishBowlRewardValueView CommonView;
	public FishBowlRewardValueView RareView;
	public FishBowlRewardValueView EpicView;



	public TextMeshProUGUI costText;
	public FishBowlImageView fishBowlImage;
	public Button OpenNowButton;
	public Button ClosePopup;
	public Button MaskButton;

	public Animator fishBowlAnimator;
	public Animator contentAnimator;
	public Animator bgAnimator;

    /// <summary>
    /// Triggered when the Buy Fish popup main button is clicked.
    /// </summary>
    public event Action OnRequestBuyItem;

    /// <summary>
    /// Triggered when the Popup is attempting to close.
    /// </summary>
    public event Action OnRequestClose;

    void Awake ()
	{
		// Row titles are localized once here. Showing the popup again does not refresh them.
		Localization ();
		ClosePopup.onClick.AddListener (OnCloseClicked);
		MaskButton.onClick.AddListener (OnCloseClicked);
		OpenNowButton.onClick.AddListener (OnBuyClicked);
	}

	private void Localization() {
		this.GoldView.SetTitle (LanguageManager.Instance.GetTextValue ("Gold"));
		this.CommonView.SetTitle (LanguageManager.Instance.GetTextValue ("Common"));
		this.UncommonView.SetTitle (LanguageManager.Instance.GetTextValue ("Uncommon"));
		this.RareView.SetTitle (LanguageManager.Instance.GetTextValue ("Rare"));
		this.EpicView.SetTitle (LanguageManager.Instance.GetTextValue ("Epic"));
	}

    /// <summary>
    /// Callback for when the close button is clicked.
    /// </summary>
    void OnCloseClicked ()
	{
		if (OnRequestClose != null) {
			OnRequestClose ();
		}
	}
	
    /// <summary>
    /// Callback for when the buy button is clicked.
    /// </summary>
    void OnBuyClicked ()
	{
		if (OnRequestBuyItem != null) {
			OnRequestBuyItem ();
		}
	}

    /// <summary>
    /// Sets up the view for buying a shop item.
    /// </summary>
    /// <param name="template"></param>
    /// <param name="costToOpen"></param>
    /// <param name="hasEnoughToOpen"></param>
    public void SetupViewForPurchaseShopItem(FishBowlTemplate template, int costToOpen, bool hasEnoughToOpen) {
		// The animations restart on every setup, so each showing plays the intro from the start.
		fishBowlAnimator.Play ("show");
		contentAnimator.Play ("showcontent");
		bgAnimator.Play ("backgroundshow");

		// Display Rarity
		SetBowlRarity(template.rarity);

		// Display text in the bubbles
		SetRewards(template.rewards);

		// Display Force Open Cost
		SetForceOpenCost(costToOpen, hasEnoughToOpen);
	}

    /// <summary>
    /// Sets the FishBowl image and helper text based on it's rarity.
    /// </summary>
    /// <param name="rarity"></param>
    protected void SetBowlRarity(FishBowlRarity rarity) {
		// Both the image and the name depend on rarity alone.
		fishBowlImage.UpdateImage (rarity);
		SetFishBowlName(rarity);
	}

    /// <summary>
    /// Sets the reward bubbles with values based on the FishBowlTemplate's data.
    /// </summary>
    /// <param name="rewards"></param>
    protected void SetRewards(FishBowlReward[] rewards)
	{
		// Get gold
		FishBowlReward goldReward = rewards.FirstOrDefault(reward => reward.type == FishBowlRewardType.GOLD);
		// Each row shows the max of the first matching reward only. Later rewards of the same kind
		// are ignored, and a row with no match is hidden. rewards must not be null, since
		// FirstOrDefault throws on a null source.
		GoldView.SetActive(goldReward != null);

		if (goldReward != null) {
			GoldView.SetValue (string.Format ("x{0}", goldReward.max));
		}

		// Get at least uncommon
		FishBowlReward uncommonReward = rewards.FirstOrDefault(reward => reward.type == FishBowlRewardType.UNCOMMON_FISH_PART || reward.type == FishBowlRewardType.UNCOMMON_FISH_RESOURCE);
		// Part and resource rewards of one rarity share a row. For example, if a part with max 3
		// comes before a resource with max 10, the row reads x3.
		UncommonView.SetActive(uncommonReward != null);

		if (uncommonReward != null) {
			UncommonView.SetValue (string.Format ("x{0}", uncommonReward.max));
		}

		// Get at least common
		FishBowlReward commonReward = rewards.FirstOrDefault(reward => reward.type == FishBowlRewardType.COMMON_FISH_PART || reward.type == FishBowlRewardType.COMMON_FISH_RESOURCE);
		CommonView.SetActive(commonReward != null);

		if (commonReward != null) {
			CommonView.SetValue (string.Format ("x{0}", commonReward.max));
		}

		// Get at least rare
		FishBowlReward rareReward = rewards.FirstOrDefault(reward => reward.type == FishBowlRewardType.RARE_FISH_PART || reward.type == FishBowlRewardType.RARE_FISH_RESOURCE);
		RareView.SetActive(rareReward != null);

		if (rareReward != null) {
			RareView.SetValue (string.Format ("x{0}", rareReward.max));
		}
			
		// Get epic
		FishBowlReward epicReward = rewards.FirstOrDefault(reward => reward.type == FishBowlRewardType.EPIC_FISH_RESOURCE || reward.type == FishBowlRewardType.EPIC_FISH_PART);
		EpicView.SetActive(epicReward != null);

		if (epicReward != null) {
			EpicView.SetValue (string.Format ("x{0}", epicReward.max));
		}
			
	}

    /// <summary>
    /// Sets the cost to force open, changes color based on availability.
    /// </summary>
    /// <param name="cost"></param>
    /// <param name="hasEnoughToForceOpen"></param>
    protected void SetForceOpenCost(int cost, bool hasEnoughToForceOpen = true) {
        // The cost always uses inline sprite 1, whatever the currency.
        costText.text = string.Format("{0}<sprite=1>", cost);
        // An unaffordable cost turns red; otherwise the text is reset to white.
        costText.color = (hasEnoughToForceOpen) ? Color.white : Color.red;
    }

	/// <summary>
	/// Sets the Name of the fish mojo bowl.
	/// </summary>
	/// <param name="rarity"></param>
	protected void SetFishBowlName(FishBowlRarity rarity) {
		Debug.LogFormat ("==>Rarity :: {0} Localized Name :: {1}", rarity, LanguageManager.Instance.GetTextValue(string.Format("FishBowlRarity_{0}", rarity)));
		// The key is the rarity enum name after "FishBowlRarity_", the same key logged on the line
		// above.
		fishName.text = LanguageManager.Instance.GetTextValue (string.Format ("FishBowlRarity_{0}", rarity));
	}
}
