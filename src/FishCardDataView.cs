/*
 * Holds the UI references for a fish card's progress bar, its upgrade and unlock buttons, and its
 * timer text. It also declares events for unlock, upgrade, info, requirement and selection
 * requests, each carrying a fish type. Start connects only the upgrade button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FishCardDataView: MonoBehaviour
{
    public event Action<EatMe.Character.FishType> OnStartUnlockFishEvent;
    public event Action<EatMe.Character.FishType> OnRequestUpgradeFishEvent;
    public event Action<EatMe.Character.FishType> OnRequestShowInfo;
    public event Action<EatMe.Character.FishType> OnRequestShowRequirementInfo;

    public event Action<EatMe.Character.FishType> OnSelectedFish;

    public Slider ProgressBar;

    public Text ProgressText;

    public Button UpgradeButton;

    public Button UnlockButton;

    public Text UpgradeButtonText;

    public Text UnlockButtonText;

    public Text TimerText;

    void Start()
    {
        UpgradeButton.onClick.AddListener(RequestUpgradeFish);
    }

    private void RequestUpgradeFish()
    {
    }

    private string GetTimerString(int time) {
        string result = string.Empty;

        return result;
        
    }

}
