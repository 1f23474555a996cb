/*
 * Drives the lobby's bottom navigation bar. Awake wires each button's click to a state-change
 * handler, reads from config how many battles unlock each lockable button, and subscribes to
 * player, lobby, friend and gift services to refresh lock images and notification badges. A tap
 * only records the new LobbyBottomButtonState and raises OnStateChangedEvent, which the
 * notification view and LobbyBottomButtonGroupController listen to. The bar's animation changes
 * separately, when SetBottomBarState is called, and that call also refreshes the lock images. The
 * Shop and Friends states also set the purchase source or send an analytics event.
 */
using System;
using EatMe.Config;
using UnityEngine;
using EatMe.Analytics;
using EatMe.FriendList;
using EatMe.GameData;
using EatMe.Gifting;
using EatMe.Lobby;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using EatMe.Tutorial;
using EatMe.UI.Lobby_2_0;
using BranoVex.InAppPurchase;
using BranoVex.Util;
using Calleza.Enums;
using SmartLocalization;
using UnityEngine.UI;


public class ControllerLobbyBottomBar : MonoBehaviour
{
    public event Action<LobbyBottomButtonState> OnStateChangedEvent;

    public LobbyBottomButtonView buttonShop;
    public LobbyBottomButtonView buttonTournament;
    public LobbyBottomButtonView buttonStartPlay;
    public LobbyBottomButtonView buttonFriends;
    public LobbyBottomButtonView buttonTrophy;

    [Range(0f, 1f)] public float transitDelay;

    private LobbyBottomButtonState stateCurrent;

    private Animator bottomAni;

    private ILobbyBottomBarNotificationView bottomBarNotificationView;

    private string requestPendingString;
    private string collectGiftString;


    private void Awake()
    {
        // A button view raises its click event only when it is unlocked or has no block image; a
        // locked button shows a tooltip instead, so these handlers never see locked taps.
        buttonShop.OnButtonClickedEvent += OnShopTapped;
        buttonTournament.OnButtonClickedEvent += OnTournamentTapped;
        buttonStartPlay.OnButtonClickedEvent += OnStartPlayTapped;
        buttonFriends.OnButtonClickedEvent += OnFriendsTapped;
        buttonTrophy.OnButtonClickedEvent += OnTrophyTapped;

        // buttonStartPlay gets no unlock requirement here and is left out of UpdateBlockImages.
        buttonShop.SetUnlockRequire(MonoSingleton<ConfigService>.Instance.GetConfigInt(ConfigNames.BATTLE_COUNT_TO_UNLOCK_SHOP));
        buttonTournament.SetUnlockRequire(MonoSingleton<ConfigService>.Instance.GetConfigInt(ConfigNames.BATTLE_COUNT_TO_UNLOCK_TOURAMENT));
        buttonFriends.SetUnlockRequire(MonoSingleton<ConfigService>.Instance.GetConfigInt(ConfigNames.BATTLE_COUNT_TO_UNLOCK_FRIEND));
        buttonTrophy.SetUnlockRequire(MonoSingleton<ConfigService>.Instance.GetConfigInt(ConfigNames.BATTLE_COUNT_TO_UNLOCK_LEADERBOARD));

        bottomAni = GetComponent<Animator>();
        // The Animator and the notification view must sit on this same GameObject; the next line
        // subscribes through the view, so if it is missing Awake fails here.
        bottomBarNotificationView = GetComponent<ILobbyBottomBarNotificationView>();

        OnStateChangedEvent += bottomBarNotificationView.OnBottomBarButtonClicked;

        // The localized texts are read once and cached, and the two lambdas below reuse these
        // stored values.
        requestPendingString = LanguageManager.Instance.GetTextValue("Request_Pending");
        collectGiftString = LanguageManager.Instance.GetTextValue("Collect_Gift");

        Singleton<PlayerGameDataService>.Instance.OnPlayerInfoUpdated += UpdateBlockImages;
        Singleton<LobbyService>.Instance.OnlineFriendsCountUpdated += OnlineFriendsUpdated;
        // Friend requests and gift collection share one social badge, so whichever event fires
        // last sets its text.
        Singleton<FriendService>.Instance.OnFriendRequestListUpdatedEvent += () => { ShowSocialNotification(requestPendingString); };
        Singleton<GiftService>.Instance.OnEnableGiftCollect += () => { ShowSocialNotification(collectGiftString); };

        // This first pass sets the locks from the current stats before any update event arrives.
        UpdateBlockImages();
    }


    /// <summary>
    /// This runs on every player-info update and on each SetBottomBarState. It passes gamesPlayed
    /// to each lockable button so the button can compare it with its own requirement.
    /// </summary>
    public void UpdateBlockImages()
    {
        var gamePlayed = GameDataContainer.PlayerData.PlayerStats.gamesPlayed;
        buttonShop.UpdateButtonEnable(gamePlayed);
        buttonFriends.UpdateButtonEnable(gamePlayed);
        buttonTrophy.UpdateButtonEnable(gamePlayed);
        buttonTournament.UpdateButtonEnable(gamePlayed);
    }


    private void ShowSocialNotification(string text)
    {
        // The badge is shown only once the lobby tutorial is completed, but the text is written
        // either way so it is already correct when the badge appears.
        bottomBarNotificationView.ShowSocialNotification(Singleton<TutorialStateService>.Instance.IsLobbyTutorialCompleted);
        bottomBarNotificationView.UpdateSocialNotificationText(text);
    }


    private void OnlineFriendsUpdated(int onlineFriends)
    {
        // At zero online friends the badge is hidden, but the count is still written.
        bottomBarNotificationView.ShowFriendNotification(onlineFriends > 0);
        bottomBarNotificationView.UpdateFriendsOnlineCount(onlineFriends);
    }


    #region Control


    /// <summary>
    /// Records the state and notifies subscribers before the Shop and Friends side effects; it
    /// plays no animation itself.
    /// </summary>
    protected void ChangeState(LobbyBottomButtonState state)
    {
        stateCurrent = state;
        if (OnStateChangedEvent != null)
        {
            OnStateChangedEvent(state);
        }

        if (stateCurrent == LobbyBottomButtonState.Shop)
        {
            // Tags purchases so those made from a shop opened through the bar are attributed to
            // the bottom bar.
            MonoSingleton<ServiceIAP>.Instance.SetPurchaseSource(AcquireItemSource.BOTTOM_BAR_SHOP);
        }
        else if (stateCurrent == LobbyBottomButtonState.Friends)
        {
            Singleton<AnalyticsService>.Instance.SendEvent(AnalyticEvent.OPEN_PLAY_WITH_FRIENDS_FROM_LOBBY);
        }
    }


    public LobbyBottomButtonState CurrentState()
    {
        return stateCurrent;
    }


    private void _crossFadeAnim(Animator ani, string strAnim)
    {
        // A missing Animator makes every animation call a no-op.
        if (null != ani)
        {
            // transitDelay is passed as CrossFade's normalized transition duration, kept between 0
            // and 1 by the Range attribute.
            ani.CrossFade(strAnim, transitDelay);
        }
    }


    public void Hide()
    {
        ChangeState(LobbyBottomButtonState.Hide);
    }


    public void OnShopTapped()
    {
        ChangeState(LobbyBottomButtonState.Shop);
    }


    public void OnTournamentTapped()
    {
        ChangeState(LobbyBottomButtonState.Tournament);
    }


    /// <summary>
    /// No bar button is wired to this handler;
    /// LobbyBottomButtonGroupController.ChangePageFromOutside reaches it for PageType.FISHES.
    /// </summary>
    public void OnFishesTapped()
    {
        ChangeState(LobbyBottomButtonState.Fishes);
    }


    public void OnStartPlayTapped()
    {
        ChangeState(LobbyBottomButtonState.StartPlay);
    }


    public void OnFriendsTapped()
    {
        ChangeState(LobbyBottomButtonState.Friends);
    }


    public void OnTrophyTapped()
    {
        ChangeState(LobbyBottomButtonState.Trophy);
    }


    //-----------------------------------------
    //				Điều khiển toàn cục
    //-----------------------------------------
    public void SetBottomBarState(LobbyBottomButtonState state)
    {
        UpdateBlockImages();
        // Each state picks one Animator state name; a value not listed leaves the animation
        // unchanged.
        switch (state)
        {
            case LobbyBottomButtonState.Hide:
                _crossFadeAnim(bottomAni, "Hide");
                break;
            case LobbyBottomButtonState.Shop:
                _crossFadeAnim(bottomAni, "ActiveShop");
                break;
            case LobbyBottomButtonState.Tournament:
                _crossFadeAnim(bottomAni, "ActiveFishes");
                break;
            case LobbyBottomButtonState.Fishes:
                _crossFadeAnim(bottomAni, "Hide");
                break;
            case LobbyBottomButtonState.StartPlay:
                _crossFadeAnim(bottomAni, "ActiveStartPlay");
                break;
            case LobbyBottomButtonState.Friends:
                _crossFadeAnim(bottomAni, "ActiveFriends");
                break;
            case LobbyBottomButtonState.Trophy:
                _crossFadeAnim(bottomAni, "ActiveTrophy");
                break;
        }
    }


    #endregion
}
