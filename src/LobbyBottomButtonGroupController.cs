/*
 * Connects the bottom bar to the lobby's pages. It turns the bar's state-change events into
 * PageType values for OnClickedEvent. It also lets outside code select a page by PageType through
 * the bar's tap handlers, and sets the bar's animation while showing only the active page's label.
 * Both directions cast between LobbyBottomButtonState and PageType by their numeric values, so the
 * two enums must keep matching values.
 */
using System;
using EatMe.Lobby;
using Calleza.Enums;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class LobbyBottomButtonGroupController : MonoBehaviour
{
    public ControllerLobbyBottomBar bottomBarAnimation;

    public Text ShopText;
    public Text Tournament;
    public Text BattleText;
    public Text FriendText;
    public Text LeaderboardText;


    public event Action<PageType> OnClickedEvent;


    private void Awake()
    {
        // The bar must be assigned in the inspector, because Awake subscribes to it straight away.
        bottomBarAnimation.OnStateChangedEvent += OnClickedButton;

        ShopText.text = LanguageManager.Instance.GetTextValue("Shop");
        Tournament.text = LanguageManager.Instance.GetTextValue("Tournament");
        BattleText.text = LanguageManager.Instance.GetTextValue("Battle");
        FriendText.text = LanguageManager.Instance.GetTextValue("Friends");
        LeaderboardText.text = LanguageManager.Instance.GetTextValue("Leaderboard");
    }

    private void OnClickedButton(LobbyBottomButtonState state)
    {
        if (OnClickedEvent != null)
        {
            // This is a plain cast, which works only while each LobbyBottomButtonState value
            // equals the matching PageType value.
            OnClickedEvent((PageType)state);
        }
    }


    /// <summary>
    /// Calling the bar's tap handlers raises the same OnStateChangedEvent, OnClickedEvent,
    /// purchase-source and analytics effects as a real tap. It skips the button view's lock check,
    /// so locked pages can still be opened this way.
    /// </summary>
    public void ChangePageFromOutside(PageType state)
    {
        switch (state)
        {
            case PageType.NONE: 
                bottomBarAnimation.Hide();
                break;
            case PageType.FISHES: 
                bottomBarAnimation.OnFishesTapped();
                break;
            case PageType.FRIENDS: 
                bottomBarAnimation.OnFriendsTapped();
                break;
            case PageType.SHOP: 
                bottomBarAnimation.OnShopTapped();
                break;
            case PageType.BATTLE: 
                bottomBarAnimation.OnStartPlayTapped();
                break;
            case PageType.LEADERBOARD: 
                bottomBarAnimation.OnTrophyTapped();
                break;
            case PageType.TOURNAMENT: 
                bottomBarAnimation.OnTournamentTapped();
                break;
        }
    }


    /// <summary>
    /// After this runs, at most one label is visible; NONE and FISHES leave every label hidden.
    /// </summary>
    public void SetBottomBarState(PageType state)
    {
        bottomBarAnimation.SetBottomBarState((LobbyBottomButtonState)state);

        ShopText.gameObject.SetActive(state == PageType.SHOP);
        Tournament.gameObject.SetActive(state == PageType.TOURNAMENT);
        BattleText.gameObject.SetActive(state == PageType.BATTLE);
        FriendText.gameObject.SetActive(state == PageType.FRIENDS);
        LeaderboardText.gameObject.SetActive(state == PageType.LEADERBOARD);


    }
}
