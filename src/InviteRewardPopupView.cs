/*
 * View for the invite-reward popup. It loads localised format strings, shows either the gold chest
 * or the shell bucket with a formatted reward line, and raises RequestToOpenChest when the claim
 * button is clicked.
 */
using System;
using EatMe.GameData;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine;
using SmartLocalization;
using EatMe.FishBowl;
using BranoVex.Util;
using Calleza.Enums;
using Calleza.Packets;
using EatMe.Scripts.GameData;

public class InviteRewardPopupView : MonoBehaviour, IView
{
    /// <summary>
    /// Format string for the gold reward, filled with the count as {0}.
    /// </summary>
    private string goldRewardString;
    /// <summary>
    /// Format string for the shell reward, filled with shells as {0} and number of friends as {1}.
    /// </summary>
    private string shellRewardString;

    public Text RewardText;
    public Text ButtonText;
    public Button ClaimButton;

    public GameObject GoldChest;
    public GameObject ShellBucket;
    private void Awake()
    {
        // The strings must be loaded here, before any Update…RewardText call formats them.
        Localisation();
        ClaimButton.onClick.AddListener(ClaimButtonClicked);
    }
    private void Localisation()
    {
        goldRewardString = LanguageManager.Instance.GetTextValue("InviteReward_GoldText");
        shellRewardString = LanguageManager.Instance.GetTextValue("InviteReward_ShellText");
        ButtonText.text = LanguageManager.Instance.GetTextValue("InviteReward_Tap");
    }
    private void ClaimButtonClicked()
    {
        RequestToOpenChest();
    }
    public void UpdateGoldRewardText(int count)
    {
        // Only one reward visual is active at a time. The shell variant sets the opposite pair.
        GoldChest.SetActive(true);
        ShellBucket.SetActive(false);
        RewardText.text = string.Format(goldRewardString, count);
    }
    public void UpdateShellRewardText(int shells, int noOfFriends)
    {
        GoldChest.SetActive(false);
        ShellBucket.SetActive(true);
        RewardText.text = string.Format(shellRewardString, shells, noOfFriends);
    }
    /// <summary>
    /// Raised directly from the claim click. Listeners perform the chest opening.
    /// </summary>
    public event Action RequestToOpenChest;
}
