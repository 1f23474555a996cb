/*
 * Shows one daily and one weekly quest item with localized titles and forwards their claim clicks,
 * tagged with the matching period, as OnRequestClaimAndClose; OnClose raises OnRequestClose.
 */
using System;
using EatMe.Mission;
using BranoVex.Util;
using UnityEngine;
using Calleza.Enums;
using UnityEngine.UI;

public class MissionPopupView : MonoBehaviour, IMissionPopupView
{
    public event Action<int, DailyTaskPeriod> OnRequestClaimAndClose;
    public event Action OnRequestClose;

    public Text PopupTitle;
    public Text DailyTaskTitle;
    public Text WeeklyTaskTitle;

    public QuestItemView DailyQuestView;
    public QuestItemView WeeklyQuestView;

    private void Awake()
    {
        GetStringsFromLocalization();

        // Each lambda fixes the period, so the controller can tell which item was clicked from the
        // same id-only event.
        DailyQuestView.OnClaimClickedEvent += (int id) => OnClaimClicked(id, DailyTaskPeriod.DAILY);
        WeeklyQuestView.OnClaimClickedEvent += (int id) => OnClaimClicked(id, DailyTaskPeriod.WEEKLY);
    }

    private void GetStringsFromLocalization()
    {
        DailyTaskTitle.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Mission_DailyTitle");
        WeeklyTaskTitle.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Mission_WeeklyTitle");
        PopupTitle.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Mission_TaskTitle");
    }
    
    public void ShowMissionsInfo(EatMe.Mission.Mission dailyMission, EatMe.Mission.Mission weeklyMission, bool canClaimReward)
    {
        // A negative Progress, as left by a claimed mission's -1, hides that item instead of
        // updating it.
        var hasDailyQuest = dailyMission.Progress >= 0;
        var hasWeeklyQuest = weeklyMission.Progress >= 0;

        DailyQuestView.gameObject.SetActive(hasDailyQuest);
        WeeklyQuestView.gameObject.SetActive(hasWeeklyQuest);

        if (hasDailyQuest)
            DailyQuestView.UpdateQuestItem(dailyMission);

        if (hasWeeklyQuest)
            WeeklyQuestView.UpdateQuestItem(weeklyMission);
    }

    public void OnClaimClicked(int id, DailyTaskPeriod period)
    {
        // Without a subscriber the click is dropped.
        if (OnRequestClaimAndClose != null) OnRequestClaimAndClose(id, period);
    }

    public void OnClose()
    {
        OnRequestClose();
    }
}
