/*
 * Renders the post-battle invite prompt and turns its two buttons into OnInviteFriend and
 * OnRequestCloseEvent, each raised only when subscribed. Awake sets the localized heading and
 * three benefit lines first. SetData then writes the friend's name into InviteText and the name of
 * the friend's Activity value into ActivityText.
 */
using System;
using EatMe.FriendList;
using Calleza.Enums;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class PostBattleInvitePopupView : MonoBehaviour, IView
{

    public Text Heading;
    public Text InviteText;
    public Text ActivityText;
    public Text ContentText1;
    public Text ContentText2;
    public Text ContentText3;
    public Button InviteButton;
    public Button CloseButton;
    private string inviteString;
    private long playerID;
    private void Awake()
    {
        Localization();
        InviteButton.onClick.AddListener(() =>
        {
            if (OnInviteFriend != null)
            {
                OnInviteFriend();
            }
        });
        CloseButton.onClick.AddListener(() =>
        {
            if (OnRequestCloseEvent != null)
            {
                OnRequestCloseEvent();
            }
        });

    }
    private void Localization()
    {
        // A bare placeholder, so InviteText shows only the display name, unchanged.
        inviteString = "{0}";
        Heading.text = LanguageManager.Instance.GetTextValue("PostBattle_heading");

        ContentText1.text = LanguageManager.Instance.GetTextValue("PostBattle_benefit1");
        ContentText2.text = LanguageManager.Instance.GetTextValue("PostBattle_benefit2");
        ContentText3.text = LanguageManager.Instance.GetTextValue("PostBattle_benefit3");
    }
    public void SetData(IPotentialFriendData friendData)
    {
        InviteText.text = string.Format(inviteString, friendData.DisplayName);
        // Shows the enum member's name. For a WorldLeaderboardEntry this is always NONE.
        ActivityText.text = friendData.Activity.ToString();
    }
    public event Action OnInviteFriend;
    public event Action OnRequestCloseEvent;
}
