/*
 * Fills a daily-reward popup from server data. SetDailyRewardData caps the day to claim at five,
 * lights the highlight and check images up to that day, gives each day's reward template to its
 * image slot, and shows the amounts for the current day through SetRewardvalue. It then moves the
 * animated tick onto the current day's check image and fires the "Tick" trigger on the Animator
 * found in Awake, so Awake must run before the data is set. ClaimReward only raises OnClickedClaim
 * and leaves the claim itself to whoever listens.
 */
using System;

using Calleza.Enums;
using Calleza.Packets;
using BranoVex.Util;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using EatMe.DailyReward;
using Debug = BranoVex.Util.Debug;


public class DailyRewardView : MonoBehaviour, IDailyRewardPopupView, IView
{
    /// <summary>
    /// Upper bound for the day passed to SetDailyRewardData; any larger day is shown as day five.
    /// </summary>
    private const int maxDayToClaim = 5;
    public Text Duration;
    public Text ButtonText;

    public Text RewardText;
    public FishBowlRewardValueView GoldView;
    public FishBowlRewardValueView ShellView;
    public FishBowlRewardValueView CommonView;
    public FishBowlRewardValueView RareView;
    public FishBowlRewardValueView EpicView;

    public Text Day5Text;

    public List<EatMe.Util.RewardImageView> RewardImageList = new List<EatMe.Util.RewardImageView>();
    public List<Image> HighlightDayImageList = new List<Image>();
    public List<Image> CheckImageList = new List<Image>();

    ProductType rewardType;
    public event System.Action OnClickedClaim;

    Animator TickAnimator;
    public Transform AnimatedTick;

    private void Awake()
    {
        TickAnimator = gameObject.GetComponent<Animator>();
    }

    /// <summary>
    /// Setting the Count of day, days comeback, Date String and rewards details.
    /// </summary>
    public void SetDailyRewardData(int dayToClaim, sbyte totalDaysComeBack, FishBowlTemplate[] rewards, string startDate, string endDate)
    {
        dayToClaim = Math.Min(dayToClaim, maxDayToClaim);
        // Example: a dayToClaim of 7 is capped to 5, so this is 4. Highlights 0–3 are lit, checks
        // 0–4 are lit, and rewards[4] supplies the amounts shown.
        int TotalDaysClaimed = dayToClaim - 1;
        bool IsCorrectForm = rewards != null && rewards.Length > 0;
        Debug.Log("View :: SetDailyRewardData==== dayToClaim : " + dayToClaim + "  totalDaysComeBack  " + totalDaysComeBack + " Date " + startDate + " - " + endDate);

        Duration.text = string.Format("{0} - {1}", startDate, endDate);

        HighlightDayImageList.ForEach(img => { img.gameObject.SetActive(false); });
        CheckImageList.ForEach(img => { img.gameObject.SetActive(false); });

        // Each highlight image is lit only for days before the one being claimed, so the current
        // day stays unhighlighted.
        for(int count=0;count<HighlightDayImageList.Count;count++)
        {
            HighlightDayImageList[count].gameObject.SetActive (count < TotalDaysClaimed);
            if (IsCorrectForm)
            {
            // Reward slots are indexed by the highlight list's count, so rewards needs at least
            // that many templates.
            RewardImageList[count].SetRewardData(rewards[count]);
            rewardType = rewards[count].GetRewardImageType();
            }
            else
            {
                Debug.LogWarning("=== Given rewards in null ===");
            }
        }

        for(int count=0;count<CheckImageList.Count;count++)
        {
            // Unlike the highlights, checks are lit up to and including the day being claimed.
            CheckImageList[count].gameObject.SetActive (count < dayToClaim);
        }

        // Amounts are filled only when templates were given and the day is positive.
        if (dayToClaim > 0 && IsCorrectForm)
        {
            SetRewardvalue(rewards[TotalDaysClaimed].rewards);
        }
        // Index dayToClaim - 1 is the check image of the day being claimed.
        AnimatedTick.transform.position = CheckImageList[TotalDaysClaimed].transform.position;
        Day5Text.text = string.Format("Day {0}", dayToClaim);
        TickAnimator.SetTrigger("Tick");
    }

    /// <summary>
    /// For each of the five reward types, takes the first entry of that type and shows its panel
    /// with the entry's max value. Gold and shells appear as plain numbers and fish as counts such
    /// as "x3". A type missing from the array hides its panel.
    /// </summary>
    protected void SetRewardvalue(FishBowlReward[] rewards)
    {
        FishBowlReward reward = rewards.FirstOrDefault(item => item.type == FishBowlRewardType.GOLD);
        GoldView.SetActive(reward != null);
        if (reward != null)
        {
            GoldView.SetValue(reward.max.ToString());
        }

        reward = rewards.FirstOrDefault(item => item.type == FishBowlRewardType.PREMIUM_CURRENCY);
        ShellView.SetActive(reward != null);
        if (reward != null)
        {
            ShellView.SetValue(reward.max.ToString());
        }

        reward = rewards.FirstOrDefault(item => item.type == FishBowlRewardType.NORMAL_FISH);
        CommonView.SetActive(reward != null);
        if (reward != null)
        {
            CommonView.SetValue(string.Format("x{0}", reward.max));
        }

        reward = rewards.FirstOrDefault(item => item.type == FishBowlRewardType.RARE_FISH);
        RareView.SetActive(reward != null);
        if (reward != null)
        {
            RareView.SetValue(string.Format("x{0}", reward.max));
        }

        reward = rewards.FirstOrDefault(item => item.type == FishBowlRewardType.EPIC_FISH);
        EpicView.SetActive(reward != null);
        if (reward != null)
        {
            EpicView.SetValue(string.Format("x{0}", reward.max));
        }
    }

    /// <summary>
    /// Raises OnClickedClaim with no local claim logic.
    /// </summary>
    public void ClaimReward()
    {
        OnClickedClaim();
    }
}
