/*
 * Shows an incoming game invitation in a top bar, with a live countdown on the accept button.
 * SetData stores the invitation, writes the inviter's name and restarts the countdown coroutine.
 * Accept or decline stops the countdown and raises OnAccept with the inviter's id, or OnDecline.
 * The bar slides between local y 0 (shown) and y 80 (hidden) over half a second, and the countdown
 * hides it when the invitation runs out.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using BranoVex.Util;
using EatMe.FriendList;
using SmartLocalization;

public class TopBarInviteNotificationView : MonoBehaviour
{
    public Text InviteText;
    string InviteString;
    string AcceptString;
    public Button AcceptButton;
    public Text AcceptButtonText;
    public Button DeclineButton;

    public Transform StartTransform;
    public Transform EndTransform;
    GameInvitation data;
    Coroutine acceptButtonLoop;
    // Use this for initialization
    void Awake()
    {
        InviteString = LanguageManager.Instance.GetTextValue("Topbar_invite");
        AcceptString = LanguageManager.Instance.GetTextValue("Topbar_accept");
        AcceptButton.onClick.AddListener(() =>
        {
            // Stopping the loop first keeps it from hiding the bar after the user has already
            // answered.
            if (acceptButtonLoop != null) StopCoroutine(acceptButtonLoop);
            if (OnAccept != null)
            {
                // Reads the stored invitation, so SetData must have run before the button is
                // pressed.
                OnAccept(data.PlayerId);
            }
        });

        DeclineButton.onClick.AddListener(() =>
        {
            if (acceptButtonLoop != null) StopCoroutine(acceptButtonLoop);
            if (OnDecline != null)
            {
                OnDecline();
            }
        });
    }

    public void SetData(GameInvitation data)
    {
        this.data = data;
        InviteText.text = string.Format(InviteString, data.DisplayName);
        // Stops any earlier countdown so that two loops never update the label or hide the bar at
        // once.
        if (acceptButtonLoop != null) StopCoroutine(acceptButtonLoop);
        acceptButtonLoop = StartCoroutine(UpdateAcceptButtonLoop());
    }

    IEnumerator UpdateAcceptButtonLoop()
    {
        // Rounds up, so 4.2 seconds left gives 5. An invitation that has already expired gives 0
        // or less, which skips the loop and hides the bar immediately.
        int secondsLeft = Mathf.CeilToInt((float)(data.InvitationExpireTime - DateTime.Now).TotalSeconds);
        BranoVex.Util.Debug.LogWarningFormat("==== Invite Exp time : {0} ", data.InvitationExpireTime);

        while (secondsLeft > 0)
        {
            secondsLeft = Mathf.CeilToInt((float)(data.InvitationExpireTime - DateTime.Now).TotalSeconds);
           
            yield return new WaitForSeconds(1);
            // Shows the value computed before the one-second wait, so the label lags the clock by
            // about a second and reads 0 on the last pass before the bar hides.
            AcceptButtonText.text = string.Format(AcceptString, secondsLeft);
        }

        HideNotification();
    }

    public void ShowNotification()
    {
        iTween.MoveTo(gameObject, iTween.Hash("islocal", true, "easetype", iTween.EaseType.linear, "time", 0.5f, "y", 0f));
    }

    public void HideNotification()
    {
        iTween.MoveTo(gameObject, iTween.Hash("islocal", true, "easetype", iTween.EaseType.linear, "time", 0.5f, "y", 80f));
    }

    public event Action<long> OnAccept;
    public event Action OnDecline;
}
