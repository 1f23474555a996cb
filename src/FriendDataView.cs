/*
 * One striped row in the friends list. SetDataOnStrip shows the friend's status and picks which
 * single action fits: join while in game, invite while online and idle, or notify while offline.
 * If none of these applies, it shows an action-taken label instead. While the friend is in game,
 * it schedules itself to run again through UnityTaskManager so the join countdown keeps updating.
 * Button clicks raise events carrying the stored player id.
 */
using BranoVex.Util;
using SmartLocalization;
using EatMe.Scripts.Util;
using BranoVex.Util.TaskManager;
using UnityEngine;
using UnityEngine.UI;
using System;
using Debug = BranoVex.Util.Debug;


public class FriendDataView : MonoBehaviour
{
    public Text name;
    public Text status;
    public Text actionTaken;
    public TMPro.TextMeshProUGUI karma;
    public Button notifyButton;
    public Button joinButton;
    public Button inviteButton;
    public Button viewButton;
    public Text notifyText;
    public Text inviteText;
    public Text joinText;
    public Color oddColor;
    public Color evenColor;
    public Image backGround;

    /// <summary>
    /// Kept so the click handlers and the scheduled refresh all work from the data last passed to
    /// SetDataOnStrip.
    /// </summary>
    private FriendData friendData;
    private int count;
    string onlineString;
    string inGameString;
    string offlineString;
    string notifyActionString;
    string inviteActionString;

    private SingleTask reflashTask;

    public event Action<long> OnNotifyEvent;
    public event Action<long> OnJoinEvent;
    public event Action<long> OnInviteEvent;
    public event Action<long> OnRequestProfileEvent;

    void Awake()
    {
        inGameString = LanguageManager.Instance.GetTextValue("Friends_ingame");
        notifyActionString = LanguageManager.Instance.GetTextValue("Friends_notificationSent");
        inviteActionString = LanguageManager.Instance.GetTextValue("Friends_invitePending");
        onlineString = LanguageManager.Instance.GetTextValue("Friends_online");
        offlineString = LanguageManager.Instance.GetTextValue("Friends_offline");

        notifyText.text = LanguageManager.Instance.GetTextValue("Friends_notify");
        inviteText.text = LanguageManager.Instance.GetTextValue("Friends_invite");
        joinText.text = LanguageManager.Instance.GetTextValue("Friends_join");

        joinButton.onClick.AddListener(OnJoinClicked);
        inviteButton.onClick.AddListener(OnInviteClicked);
        notifyButton.onClick.AddListener(OnNotifyClicked);
        viewButton.onClick.AddListener(OnProfileRequestClicked);

    }

    public void SetDataOnStrip(FriendData data)
    {
        backGround.color = transform.GetSiblingIndex() % 2 == 0 ? evenColor : oddColor;

        friendData = data;
        name.text = data.Name;
        // InGame takes precedence over IsOnline: an in-game friend shows the in-game text in
        // yellow even when IsOnline is also true.
        status.text = data.InGame ? inGameString : data.IsOnline ? onlineString : offlineString;
        status.color = data.InGame ? Color.yellow : data.IsOnline ? Color.green : Color.red;

        // True whenever one of the three action buttons below is visible. In that case the
        // action-taken label is hidden. For example, an online idle friend with PendingInvite true
        // shows no button and does show the label.
        bool isActionTaken = false;

        isActionTaken |= data.InGame;

        joinButton.gameObject.SetActive(data.InGame);
        // Text and interactable both follow CanJoinBattle. A joinable battle shows
        // TimeLeftToJoinSec, otherwise timeRemainInSec is shown with the button disabled.
        joinText.text = friendData.CanJoinBattle ? string.Format("Join in {0}s", data.TimeLeftToJoinSec) : string.Format("Ends in {0}s", data.timeRemainInSec);
        joinButton.interactable = data .CanJoinBattle;
        isActionTaken |= (data.IsOnline && !data.InGame && !data.PendingInvite) || (!data.IsOnline && !data.HasNotifiedInLast24h);

        inviteButton.gameObject.SetActive(data.IsOnline && !data.InGame && !data.PendingInvite);
        notifyButton.gameObject.SetActive(!data.IsOnline && !data.HasNotifiedInLast24h);
        actionTaken.gameObject.SetActive(!isActionTaken);

        // Any earlier refresh task is cancelled before a new one is added, so at most one stays
        // pending. The refresh re-reads the same friendData object, and once InGame is false no
        // new task is added.
        if(data.InGame)
        {
            if (reflashTask != null)
            {
                reflashTask.Cancel();
                reflashTask = null;
            }

            reflashTask = MonoSingleton<UnityTaskManager>.Instance.AddTask(() => { SetDataOnStrip(friendData); }, 1000);
        }
    }

    private void OnNotifyClicked()
    {
        Debug.Log("Notify friend : " + friendData.PlayerId);
        if (OnNotifyEvent != null)
        {
            OnNotifyEvent(friendData.PlayerId);
            // The label text changes only when a subscriber exists. The notify button itself is
            // hidden on the next SetDataOnStrip, not here.
            actionTaken.text = notifyActionString;
        }
    }

    private void OnJoinClicked()
    {
        Debug.Log("Invite to : " + friendData.PlayerId);
        if (OnJoinEvent != null)
        {
            OnJoinEvent(friendData.PlayerId);
        }
    }

    private void OnInviteClicked()
    {
        Debug.Log("Invite to : " + friendData.PlayerId);
        if (OnInviteEvent != null)
        {
            OnInviteEvent(friendData.PlayerId);
            // This text becomes visible once a refresh hides the invite button, for example
            // because PendingInvite is now true.
            actionTaken.text = inviteActionString;
        }
    }

    public void OnProfileRequestClicked()
    {
        Debug.Log("Profile requested for : " + friendData.PlayerId);
        OnRequestProfileEvent(friendData.PlayerId);
    }
}
