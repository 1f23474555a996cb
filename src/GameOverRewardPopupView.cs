/*
 * Reward popup for the end-of-match screen: it shows either a fish bowl or a coin amount, with a
 * claim button or an unlock and discard pair depending on whether the slot is full. Button clicks
 * become events, and the unlock event carries whether currency is forced because no video ad is
 * ready. SetVideoButton sets that flag and SetButtons reads it, so calling SetVideoButton first
 * keeps the labels in step. Showing and hiding go through the CanvasGroup, so the object stays
 * active and its listeners stay attached.
 */
using System;
using System.Collections.Generic;
using EatMe;
using EatMe.GameData;
using EatMe.Tutorial;
using BranoVex.Util;
using UnityEngine;
using UnityEngine.UI;
using Calleza.Enums;
using EatMe.UI.Lobby_2_0;
using TMPro;
using SmartLocalization;
using EatMe.FishBowl;
using EatMe.Ads;
using Debug = UnityEngine.Debug;

public class GameOverRewardPopupView: MonoBehaviour
{
    public int Reward;
    public FishBowlImageView fishBowlImage;
    public GameObject lightObject;
    public Image GlowImage;

    public GameObject CoinRewardObject;
    public TextMeshProUGUI CoinRewardAmount;

    public TextMeshProUGUI UnlockNowBtnCostText;
    public Text UnlockNowBtnSlotFullText;
    public Text UnlockNowBtnText;
    public Text UnlockNowBtnWatchVideoText;
    public Text ViewsLeftText;
    public Text DiscardBtnText;
    public Text DiscardBtnLostFishBowlText;
    public Text CliamBtnText;

    public Animator fishBowlAnimator;

    public Button CliamBtn;
    public Button UnlockNowBtn;
    public Button DiscardBtn;

    public CanvasGroup canvasGroup;

    public Color CommonColor;
    public Color UnCommonColor;

    public List<Image> LightRaysList;

    public Material BlueMaterial;
    public Material YellowMaterial;
    private string unlockNowString;
    private string swapNowString;
    private bool isFishBowlReward = false;
    /// <summary>
    /// True when no video ad is ready; it hides the video labels and is passed along with unlock
    /// clicks.
    /// </summary>
    private bool isForceCurrency = false;

    public event Action OnRequestCliamEvent;
    public event Action<bool> OnRequestUnlockNowEvent;
    public event Action OnRequestDiscardEvent;

    private void Awake()
    {
        CliamBtn.onClick.AddListener(OnCliamClicked);
        UnlockNowBtn.onClick.AddListener(OnUnlockNowClicked);
        DiscardBtn.onClick.AddListener(OnDiscardClicked);
    }

    public void Localization()
    {
        CliamBtnText.text = LanguageManager.Instance.GetTextValue("GameOver_Claim");
        unlockNowString = LanguageManager.Instance.GetTextValue("GameOver_UnlockNow");
        swapNowString = LanguageManager.Instance.GetTextValue("GameOver_SwapNow");
        UnlockNowBtnWatchVideoText.text = LanguageManager.Instance.GetTextValue("GameOver_WatchVideo");
        UnlockNowBtnSlotFullText.text = LanguageManager.Instance.GetTextValue("GameOver_SlotsFull");
        DiscardBtnText.text = LanguageManager.Instance.GetTextValue("GameOver_Discard");
        DiscardBtnLostFishBowlText.text = LanguageManager.Instance.GetTextValue("GameOver_FishBowlLost");
    }

    private void OnCliamClicked()
    {
        if (OnRequestCliamEvent != null)
        {
            OnRequestCliamEvent();
        }
    }

    private void OnUnlockNowClicked()
    {
        if (OnRequestUnlockNowEvent != null)
        {
            OnRequestUnlockNowEvent(isForceCurrency);
        }
    }

    private void OnDiscardClicked()
    {
        if (OnRequestDiscardEvent != null)
        {
            OnRequestDiscardEvent();
        }
    }

    /// <summary>
    /// Claim is shown only for a reward in a free slot, unlock and discard only for a reward with a
    /// full slot, and none of them without a reward.
    /// </summary>
    public void SetButtons(bool hasReward, bool isSlotFull, bool canUnlockByVideo, int unlockCost, bool swapAllowed,int noOfAds)
    {
        CliamBtn.gameObject.SetActive(hasReward && !isSlotFull);
        UnlockNowBtn.gameObject.SetActive(hasReward && isSlotFull);
        DiscardBtn.gameObject.SetActive(hasReward && isSlotFull);

        UnlockNowBtnCostText.text = string.Format("{0}<sprite=1>", unlockCost);
        // The cost shows whenever video can't be used: not allowed, no ads left, or forced. E.g.
        // video allowed with 0 ads shows the cost and "0 views left." together, and the label
        // reads unlock.
        UnlockNowBtnCostText.gameObject.SetActive(!canUnlockByVideo || noOfAds == 0 || isForceCurrency);
        // Red when the player lacks enough premium currency to pay unlockCost.
        UnlockNowBtnCostText.color = Singleton<PlayerGameDataService>.Instance.EnoughPremiumCurrency(unlockCost) ? Color.white : Color.red;

        Debug.LogFormat("=========> canUnlockByVideo : {0}, noOfAds : {1} , isForceCurrency : {2}", canUnlockByVideo, noOfAds, isForceCurrency);

        UnlockNowBtnWatchVideoText.gameObject.SetActive(canUnlockByVideo && noOfAds > 0 && !isForceCurrency);
        // The swap label needs video allowed, at least one ad and swapping allowed.
        UnlockNowBtnText.text = (canUnlockByVideo && noOfAds > 0 && swapAllowed) ? swapNowString : unlockNowString;

        ViewsLeftText.gameObject.SetActive(canUnlockByVideo && !isForceCurrency);
        ViewsLeftText.text = string.Format("{0} views left.", noOfAds);
    }

    public void SetVideoButton(bool available)
    {
        isForceCurrency = !available;
        UnlockNowBtnWatchVideoText.text = available ? LanguageManager.Instance.GetTextValue("GameOver_WatchVideo") : LanguageManager.Instance.GetTextValue("Continue_NoVideoAvailable");
    }

    public void SetRewardClaimed()
    {
        CliamBtn.gameObject.SetActive(false);
        UnlockNowBtn.gameObject.SetActive(false);
        DiscardBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// A fish bowl takes priority over coins; with neither, isFishBowlReward keeps its previous
    /// value.
    /// </summary>
    public void SetRewardImage(FishBowlRarity? rarity, short coins)
    {
        Debug.Log("fish bowl reward: "+rarity+" coins : "+coins);
        fishBowlImage.gameObject.SetActive(rarity != null);
        lightObject.SetActive(rarity != null);

        LightRaysList.ForEach(x =>
        {
            // Only EPIC bowls get yellow rays; other rarities, and no bowl at all, get blue.
            x.material = ((rarity == FishBowlRarity.EPIC) && rarity.HasValue) ? YellowMaterial : BlueMaterial;
        });

        CoinRewardObject.SetActive(false);
        if (rarity != null)
        {
            isFishBowlReward = true;
            fishBowlImage.UpdateImage((FishBowlRarity)rarity);
        }
        else if(coins > 0)
        {
            isFishBowlReward = false;
            CoinRewardObject.SetActive(true);

            // Starts at scale zero so the scale-up in SetActive animates it in.
            CoinRewardObject.transform.localScale = Vector3.zero;
            CoinRewardAmount.text = string.Format("+{0}", coins);
        }

    }

    /// <summary>
    /// Hidden means transparent and non-interactive, not deactivated. On show, a fish bowl plays
    /// the animator's show state; otherwise the coin object bounces to 1.1 scale.
    /// </summary>
    public void SetActive(bool flag)
    {
        canvasGroup.alpha = (flag ? 1f : 0f);
        canvasGroup.interactable = flag;
        canvasGroup.blocksRaycasts = flag;

        if (flag) {
            if (isFishBowlReward)
            {
                fishBowlAnimator.Play("show");
            }
            else {
                iTween.ScaleTo(CoinRewardObject, iTween.Hash("scale", Vector3.one * 1.1f, "easetype", iTween.EaseType.easeInOutBounce, "time", 1.0f, "islocal", true));
            }

        }
    }
}
