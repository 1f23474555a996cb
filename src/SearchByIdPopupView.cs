/*
 * Runs a popup for finding a player by id, with three states: search, friend found and invalid id.
 * Typed text reaches IdString only when the input field finishes editing. The search button raises
 * OnSearchButtonClicked with that string, then clears both the string and the field. The owner
 * answers by calling SetDataForFriendFound or SetDataForInvalidId, which swap the visible group
 * and texts.
 */
using UnityEngine;
using EatMe.FriendList;
using SmartLocalization;
using Calleza.Packets;
using UnityEngine.UI;
using System;

public class SearchByIdPopupView : MonoBehaviour, IView
{
    public Text Heading;
    public Text EnterIdText;
    public InputField IdInput;
    public Button SearchButton;

    public Text InviteText;
    public Text InviteBtnText;
    public Button InviteButton;

    public Button CloseButton;
    private string InviteString;
    /// <summary>
    /// Starts empty, so a search before any edit completes sends string.Empty.
    /// </summary>
    private string IdString = string.Empty;
    public GameObject SearchGroup;
    public GameObject FriendFoundGroup;

    string findFriendHeader;
    string friendFoundHeader;
    string invalidIdHeader;

    string findFriendFooter;
    string invalidIdFooter;

    private long playerId;
    // Use this for initialization
    void Awake()
    {
        // Caches the localized strings that the SetUp and SetData methods later copy into the
        // texts.
        Localisation();

        SearchButton.onClick.AddListener(SearchButtonClicked);
        InviteButton.onClick.AddListener(InviteButtonClicked);
        CloseButton.onClick.AddListener(CloseButtonClicked);
        IdInput.onEndEdit.AddListener(UpdateIdString);
    }
    private void Localisation()
    {
        findFriendHeader = LanguageManager.Instance.GetTextValue("SearchById_FindFriendHeader");
        friendFoundHeader = LanguageManager.Instance.GetTextValue("SearchById_FoundFriendHeader");
        invalidIdHeader = LanguageManager.Instance.GetTextValue("SearchById_InvalidIdHeader");
        findFriendFooter = LanguageManager.Instance.GetTextValue("SearchById_FindFriendFooter");
        invalidIdFooter = LanguageManager.Instance.GetTextValue("SearchById_InvalidIdFooter");

        InviteString = LanguageManager.Instance.GetTextValue("SearchById_InviteString");
        InviteBtnText.text = LanguageManager.Instance.GetTextValue("SearchById_InviteButton");
    }
    private void UpdateIdString(string id)
    {
        this.IdString = id;
    }

    private void SearchButtonClicked()
    {
        // Invoked without a null check, so a subscriber must be attached before the button can be
        // used.
        OnSearchButtonClicked(IdString);
        // Cleared after the event fires, so a second click without new editing sends an empty
        // string.
        IdString = string.Empty;
        IdInput.text = string.Empty;
    }

    private void InviteButtonClicked()
    {
        // Raises invite first and then close, so the invite handler runs while the popup is still
        // open. Both events also need subscribers.
        OnInviteFriend();
        OnCloseRequest();
    }

    private void CloseButtonClicked()
    {
        OnCloseRequest();
    }

    public void SetUpSearchFriend()
    {
        SearchGroup.SetActive(true);
        FriendFoundGroup.SetActive(false);

        Heading.text = findFriendHeader;
        EnterIdText.text = findFriendFooter;
    }
    public void SetDataForFriendFound(EMPublicPlayerInfoPD playerInfo)
    {
        SearchGroup.SetActive(false);
        FriendFoundGroup.SetActive(true);
        Heading.text = friendFoundHeader;
        // The player's display name fills the {0} slot of the localized invite string.
        InviteText.text = string.Format(InviteString, playerInfo.displayName);
    }

    public void SetDataForInvalidId()
    {
        SearchGroup.SetActive(true);
        FriendFoundGroup.SetActive(false);

        Heading.text = invalidIdHeader;
        EnterIdText.text = invalidIdFooter;
    }

    public event Action<string> OnSearchButtonClicked;
    public event Action OnInviteFriend;
    public event Action OnCloseRequest;

}
