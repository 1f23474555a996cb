/*
 * Displays the trophy leaderboard: a grid of rank rows, three podium views for ranks one to three,
 * and tabs for global, friends and weekly boards. Each tab button asks a subscriber through a
 * Func<bool> event and switches the arrow, weekly timer bar and stored board type only when that
 * subscriber returns true. UpdateLeaderboards reuses row views from earlier calls, creating or
 * hiding rows to match the new data. Profile requests from rows and podium views are all forwarded
 * through one event with the player id.
 */
using System;
using System.Collections.Generic;
using EatMe.Leaderboard;
using EatMe.Trophy;
using SmartLocalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using BranoVex.Util;
using Debug = BranoVex.Util.Debug;

public class LobbyTrophyView : MonoBehaviour, ILobbyTrophyView
{
    public LobbyTrophyRankItemView RankItemPrefab;
    public GridLayoutGroup LeadboardGrid;
    public Button GlobalButton;
    public Button FriendButton;
    public Button LocalButotn;

    public LobbyTopPositionView GoldFishView;
    public LobbyTopPositionView SilverFishView;
    public LobbyTopPositionView CopperFishView;

    public Image TabArrow;
    public GameObject WeeklyTimeBar;
    public Text GlobalText;
    public Text FriendsText;
    public Text WeeklyText;

    public Text NameText;
    public Text RankText;
    public Text TrophyText;
    public Text ResetText;
    public TMPro.TextMeshProUGUI ResetTimeText;

    /// <summary>
    /// Row views kept across updates; rows beyond the current data are hidden rather than
    /// destroyed.
    /// </summary>
    protected List<LobbyTrophyRankItemView> leaderboardRankItems;
    protected ITrophyLeadboardPlayerData[] leaderboardPlayerDatas;
    /// <summary>
    /// Board set by the last accepted tab click; the countdown uses it to tell whether the weekly
    /// board is showing.
    /// </summary>
    protected ClientLeaderboardType leaderboardType;

    public event Func<bool> OnGlobalClickedEvent;
    public event Func<bool> OnFriendClickedEvent;
    public event Func<bool> OnLocalClickedEvent;
    public event Action<long> OnRequestViewProfileEvent;

    /// <summary>
    /// Localizes the fixed labels and wires the tabs; the weekly timer bar starts hidden until the
    /// weekly tab is accepted.
    /// </summary>
    void Awake()
    {
        leaderboardRankItems = new List<LobbyTrophyRankItemView>();

        GlobalButton.onClick.AddListener(OnGlobalClicked);
        FriendButton.onClick.AddListener(OnFriendClicked);
        LocalButotn.onClick.AddListener(OnLocalClicked);

        GlobalText.text = LanguageManager.Instance.GetTextValue("Global");
        FriendsText.text = LanguageManager.Instance.GetTextValue("Friends");
        WeeklyText.text = LanguageManager.Instance.GetTextValue("Weekly");

        NameText.text = LanguageManager.Instance.GetTextValue("Name");
        RankText.text = LanguageManager.Instance.GetTextValue("Rank");
        TrophyText.text = LanguageManager.Instance.GetTextValue("Trophy");
        ResetText.text = LanguageManager.Instance.GetTextValue("LobbyLeaderboard_WeeklyReset");

        WeeklyTimeBar.SetActive(false);

        GoldFishView.OnRequestViewProfileEvent += OnRequestViewProfile;
        SilverFishView.OnRequestViewProfileEvent += OnRequestViewProfile;
        CopperFishView.OnRequestViewProfileEvent += OnRequestViewProfile;

    }

    private void OnRequestViewProfile(long playerId)
    {
        if (OnRequestViewProfileEvent != null)
        {
            OnRequestViewProfileEvent(playerId);
        }
    }

    /// <summary>
    /// Negative time is shown as zero, so -5 displays 0D 0H 0M. While the weekly board is showing
    /// and time is at or below zero, every call re-runs the weekly tab handler, raising
    /// OnLocalClickedEvent again.
    /// </summary>
    public void UpdateWeeklyResetTimeLeftCounter(int timeLeftInSec)
    {
        ResetTimeText.text = GetTimeString(Mathf.Max(0, timeLeftInSec));

        if (timeLeftInSec <= 0 && leaderboardType == ClientLeaderboardType.WEEKLY)
        {
            OnLocalClicked();
        }
    }

    public void UpdateLeaderboards(ITrophyLeadboardPlayerData[] leaderboardPlayerDatas)
    {
        this.leaderboardPlayerDatas = leaderboardPlayerDatas;

        // Loops to the larger of data length and row count. Example: with 3 rows and 5 entries,
        // rows 0 to 2 are updated and two rows are created; with 3 rows and 2 entries, row 2 is
        // hidden.
        for (int i = 0; i < leaderboardPlayerDatas.Length || i < leaderboardRankItems.Count; i++)
        {
            if (i < leaderboardPlayerDatas.Length)
            {
                ITrophyLeadboardPlayerData data = leaderboardPlayerDatas[i];

                if (i < leaderboardRankItems.Count)
                {
                    UpdateRankItem(leaderboardRankItems[i], data);
                }
                else
                {
                    LobbyTrophyRankItemView item = GameObjectUtil.InstantiatePrefabInChildren<LobbyTrophyRankItemView>(LeadboardGrid.gameObject, RankItemPrefab);
                    item.OnRequestViewProfileEvent += OnRequestViewProfile;
                    UpdateRankItem(item, data);

                    leaderboardRankItems.Add(item);
                }

                // Podium views are chosen by the entry's Rank, not its position in the array, so
                // only entries ranked 1 to 3 fill them.
                switch(data.Rank)
                {
                    case 1:
                        GoldFishView.SetPlayerData(data);
                        break;
                    case 2:
                        SilverFishView.SetPlayerData(data);
                        break;
                    case 3:
                        CopperFishView.SetPlayerData(data);
                        break;
                }
            }
            else
            {
                leaderboardRankItems[i].gameObject.SetActive(false);
            }
        }

        // Hides podium slots beyond the number of entries; with three or more entries none is
        // hidden here.
        if (leaderboardPlayerDatas.Length == 0)
        {
            GoldFishView.Hide();
            SilverFishView.Hide();
            CopperFishView.Hide();
        }
        else if (leaderboardPlayerDatas.Length == 1)
        {
            SilverFishView.Hide();
            CopperFishView.Hide();
        }
        else if (this.leaderboardPlayerDatas.Length == 2)
        {
            CopperFishView.Hide();
        }
    }

    private void UpdateRankItem(LobbyTrophyRankItemView view, ITrophyLeadboardPlayerData player)
    {
        view.SetPlayerData(player);
        // Sibling index follows rank, so the grid lays the rows out in rank order whatever order
        // the data arrives in.
        view.transform.SetSiblingIndex(player.Rank);
        view.gameObject.SetActive(true);
    }

    /// <summary>
    /// Each tab handler switches only when a subscriber exists and returns true; otherwise only the
    /// log line runs.
    /// </summary>
    private void OnGlobalClicked()
    {
        if (OnGlobalClickedEvent != null && OnGlobalClickedEvent())
        {
            leaderboardType = ClientLeaderboardType.TOTAL;
            MoveArrow(GlobalButton.transform as RectTransform);            
            WeeklyTimeBar.SetActive(false);
        }

        Debug.Log("OnGlobalClicked");
    }

    private void OnFriendClicked()
    {
        if (OnFriendClickedEvent != null && OnFriendClickedEvent())
        {
            leaderboardType = ClientLeaderboardType.FRIENDS;
            MoveArrow(FriendButton.transform as RectTransform);
            WeeklyTimeBar.SetActive(false);
        }

        Debug.Log("OnFriendClicked");
    }

    private void OnLocalClicked()
    {
        if (OnLocalClickedEvent != null && OnLocalClickedEvent())
        {
            leaderboardType = ClientLeaderboardType.WEEKLY;
            MoveArrow(LocalButotn.transform as RectTransform);
            WeeklyTimeBar.SetActive(true);
        }

        Debug.Log("OnLocalClicked");
    }

    /// <summary>
    /// Tweens the arrow's local y to the tab button's anchored y over half a second with an
    /// overshooting ease; x is left as it is.
    /// </summary>
    private void MoveArrow(RectTransform tabButton)
    {
        iTween.MoveTo(TabArrow.gameObject, iTween.Hash("islocal", true, "y", tabButton.anchoredPosition.y, "easetype", iTween.EaseType.easeOutBack, "time", 0.5f));
    }

    /// <summary>
    /// Float modulo keeps each part in range, and seconds are dropped. Example: 90061 seconds gives
    /// 1 day, 25.02 % 24 = 1 hour and 1501.02 % 60 = 1 minute, so 1D 1H 1M.
    /// </summary>
    private string GetTimeString(float timeInSec)
    {
        int days = Mathf.FloorToInt(timeInSec / 60 / 60 / 24);
        int hours = Mathf.FloorToInt((timeInSec / 60 / 60 % 24));
        int min = Mathf.FloorToInt(timeInSec / 60 % 60);

        return string.Format("{0}D {1}H {2}M", days, hours, min);
    }
}
