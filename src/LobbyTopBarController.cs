/*
 * Controls the lobby top bar. On Awake it takes the LobbyTopBarView on the same GameObject,
 * subscribes to its clicks and invite buttons, and listens for player info updates and incoming
 * game requests. Coin and diamond clicks go out only after a shop-unlock check based on games
 * played. If the shop is still locked, a tooltip with the battles left is shown instead. Icon and
 * trophy taps open a bubble that a coroutine closes on the next press, and the public Update
 * methods push name, currency and trophy values into the view.
 */
using System;
using System.Collections;
using UnityEngine;
using EatMe.UI;
using BranoVex.Util;
using EatMe.Popup;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using EatMe.Config;
using EatMe.Tutorial;
using Calleza.Enums;
using EatMe.FriendList;
using EatMe.GameData;
using EatMe.UI.Bubble;

public class LobbyTopBarController : MonoBehaviour
{
    public event Action OnCoinClickedEvent;
    public event Action OnDiamondClickedEvent;
	public event Action OnSettingClickedEvent;
    public event Action OnPlayerNameClickedEvent;
	public event Action OnTrophyClickedEvent;

	/// <summary>
	/// Must be on the same GameObject, since Awake dereferences it at once.
	/// </summary>
	protected LobbyTopBarView view;
	protected TopBarInviteNotificationView inviteNotificationView;

    private void Awake()
	{
		view = GetComponent<LobbyTopBarView>();
		view.OnCoinClickedEvent += OnCoinClicked;
		view.OnDiamondClickedEvent += OnDiamondClicked;
		view.OnSettingClickedEvent += OnSettingClicked;
        view.OnPlayerNameClickedEvent += OnPlayerNameClicked;
		view.OnTrophyClickedEvent += OnTrophyClicked;
        view.OnCoinIconClickedEvent += OnCoinIconClicked;
        view.OnShellIconClickedEvent += OnShellIconClicked;
		view.InviteNotificationView.OnAccept += OnAcceptGameInvite;
		view.InviteNotificationView.OnDecline += OnDeclineGameInvite;

		Singleton<PlayerGameDataService>.Instance.OnPlayerInfoUpdated += UpdateName;
		Singleton<FriendService>.Instance.OnReceivedGameRequest += ShowGameInvite;

	}

	private IEnumerator CloseBubbleOnTapAnyWhere()
	{
		//Wait for a frame to ensure there are no more subscribers
		yield return null;
		// Polls once per frame; GetMouseButtonDown is true only on the frame the button goes down.
		// Every icon or trophy tap starts its own coroutine, and all of them close the bubble on
		// the same press.
		while (!Input.GetMouseButtonDown(0))
		{
			yield return null;
		}
		view.ShowBubble(false);
	}

    private void OnCoinIconClicked()
	{
		view.ShowBubble(true);
		StartCoroutine(CloseBubbleOnTapAnyWhere());
	}

    private void OnShellIconClicked()
    {
        view.ShowBubble(true);
        StartCoroutine(CloseBubbleOnTapAnyWhere());
    }

    private void OnTrophyClicked()
	{
		if (OnTrophyClickedEvent != null)
		{
			OnTrophyClickedEvent();
		}
		view.ShowBubble(true);
		StartCoroutine(CloseBubbleOnTapAnyWhere());
	}

    private void OnSettingClicked()
	{
		if (OnSettingClickedEvent != null)
		{
			OnSettingClickedEvent();
		}
	}

	/// <summary>
	/// Example: with an unlock count of 5 and 3 games played, the result is false and the tooltip
	/// is given 2; at 5 or more games it is true and no tooltip is shown.
	/// </summary>
	private bool IsShopUnlocked(BubbleMsgViewData data)
	{
		int shopUnlockBattleCount = MonoSingleton<ConfigService>.Instance.GetConfigInt(ConfigNames.BATTLE_COUNT_TO_UNLOCK_SHOP);
		int playerBattleCount = GameDataContainer.PlayerData.PlayerStats.gamesPlayed;
		bool result = playerBattleCount >= shopUnlockBattleCount;
		if (!result)
		{
			int battleForShopLeft = shopUnlockBattleCount - playerBattleCount;
			Singleton<TooltipService>.Instance.ShowTooltip(new
				LobbyTutorialAction(LobbyTutorialActionType.TOOLTIP, data, LobbyTutorialState.PAGE_SHOP_TOOLTIP, null, null, battleForShopLeft), null);
		}
		return result;
	}

    private void OnCoinClicked()
	{
        
        // The unlock check runs first, so the locked tooltip appears even when nothing subscribes
        // to the event.
        if (IsShopUnlocked(view.CoinBubbleData) && OnCoinClickedEvent != null)
		{
			OnCoinClickedEvent();
		}
	}

    private void OnDiamondClicked()
	{
		if (IsShopUnlocked(view.ShellBubbleData) && OnDiamondClickedEvent != null)
		{
			OnDiamondClickedEvent();

		}
	}

    private void OnPlayerNameClicked()
    {
        if(OnPlayerNameClickedEvent != null)
        {
            OnPlayerNameClickedEvent();
        }
    }

	private void OnAcceptGameInvite(long playerId)
    {
		// The view's notification supplies the player id; it is hidden after the join request is
		// made.
		Singleton<FriendService>.Instance.RequestToJoinFriend(playerId);
		view.HideInviteNotification();
	}

	private void OnDeclineGameInvite()
	{
		Singleton<FriendService>.Instance.RejectGameRequest();
		view.HideInviteNotification();
	}

	public void UpdateName()
    {
		view.SetPlayerName(GameDataContainer.PlayerData.Name);
	}

	public void UpdatePlayerCoin(long coin)
    {
        // The long is cast to int for the view, so values beyond int range wrap; the diamond count
        // stays a long.
        view.SetCoin((int)coin);
    }

	public void UpdatePremiumCurrency(long premiumCurrency)
    {
        view.SetDiamond(premiumCurrency);
    }

	public void UpdateTrophies(int trophies)
	{
		view.SetTrophy(trophies);
	}

	public void ShowGameInvite(GameInvitation invite)
    {
		BranoVex.Util.Debug.LogWarningFormat("==== ShowGameInvite ====");
        view.ShowInviteNotification(invite);
    }

	public void SetActive(bool flag)
    {
        // Passes to the view's own SetActive rather than toggling this controller's GameObject.
        view.SetActive(flag);
    }
}
