/*
 * Runs the continue overlay during a timed match. ShowGameContinue first waits for any loading to
 * finish. If more than 10 seconds of the match remain, it starts a per-frame countdown from a
 * configured value and offers a paid immediate respawn; with fewer seconds left it shows the
 * overlay without that offer. When the countdown runs out a respawn is requested, and clicking
 * respawn-now cancels the countdown and requests a paid revive. The overlay hides when the game
 * state returns to the lobby.
 */
using EatMe.Analytics;
using EatMe.Character;
using EatMe.Config;
using EatMe.FishCollection;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using EatMe.UI.Game;
using Calleza.Enums;
using BranoVex.Util;
using BranoVex.Util.TaskManager;
using UnityEngine;
using Debug = BranoVex.Util.Debug;

public class GameContinueController : SingletonController<GameContinueController, GameContinueView> 
{
	/// <summary>
	/// Remaining match seconds needed to offer a respawn, compared against TimerMode's remaining
	/// time.
	/// </summary>
	private const int MinGameDurationToOfferRespawn = 10;

	public float respawnTime;
	public RepeatableTask countDownTask;
    protected bool isWaitForLoading;

	protected override void OnInitialized()
    {
		base.OnInitialized();
		// Moving the view to the first sibling makes Unity UI draw it beneath the other children
		// of the same parent.
		View.transform.SetSiblingIndex(0);
        View.OnRespawnNowClickedEvent += OnResapwnNowClicked;
        HideGameContinue();
        EatMe.GameState.GameStateService.Instance.OnGameStateUpdated += OnGameStateChange;
	}

    public void ShowGameContinue()
    {
        if (LoadingController.Instance.isLoading)
        {
            isWaitForLoading = true;
            // Removing before adding keeps repeated calls during loading from subscribing more
            // than once.
            LoadingController.Instance.OnLoadingFinishedEvent -= ShowGameContinue;
            LoadingController.Instance.OnLoadingFinishedEvent += ShowGameContinue;
        }
        else
        { 
            // Once loading has finished, the handler that brought us here is detached.
            if (isWaitForLoading)
            {
                isWaitForLoading = false;
                LoadingController.Instance.OnLoadingFinishedEvent -= ShowGameContinue;
            }

            // For example, 12 seconds remaining gives the full respawn offer, 5 shows the overlay
            // alone, and 0 shows nothing.
            if (TimerMode.Instance.RemainingSec > MinGameDurationToOfferRespawn)
            {
                bool enoughGold = GameDataContainer.PlayerData.coin >= GameDataContainer.ContinueCostCoin;
                ResetTimer();
                // The overlay is shown with its second flag only when the local character is gone;
                // the cost, timer and countdown are set up either way.
                if (CharacterManager.Instance.MyCharacterController == null)
                {
                    View.Show(true, true);
                }
                
                View.SetRespawnNowCost(GameDataContainer.ContinueCostCoin, enoughGold);
                View.SetRespawnTime(respawnTime);
                
                // Any earlier countdown is cancelled first so two never run at once.
                CancelPendingTimeoutTask();
                countDownTask = UnityTaskManager.Instance.AddRepetableTask(Countdown);

				AnalyticsService.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.GAME_CONTINUE_INFO, enoughGold, GameDataContainer.ContinueCostCoin);
            }
            else if (TimerMode.Instance.RemainingSec > 0)
            {
                View.Show(true);
            }
        }
    }

	public void UpdateRank(short rank)
	{
		View.SetRank(rank);
	}

	public void UpdateKills(short kills)
	{
		View.SetKills(kills);
	}

    private void ResetTimer()
    {
        respawnTime = ConfigService.Instance.GetConfigInt(EatMe.Config.ConfigNames.CONTINUE_COUNTDOWN_SEC);
    }

	/// <summary>
	/// Subtracts each frame's delta time, so a 5-second countdown at 60 frames per second lasts
	/// about 300 frames; the return value reports whether time remains.
	/// </summary>
	private bool Countdown()
	{
		respawnTime -= Time.deltaTime;
		View.SetRespawnTime(respawnTime);
        bool hasTime = respawnTime > 0;
        // A respawn is requested on timeout only while at least 10 match seconds remain.
        if (!hasTime && TimerMode.Instance.RemainingSec >= MinGameDurationToOfferRespawn)
		{
            Debug.Log("!!!!! OnResapwnTimeup !!!!!");
			OnResapwnTimeup();
        }

		return hasTime;
	}

	public void HideGameContinue()
	{
		View.Show(false);
	}

	private void OnResapwnTimeup()
	{
        CancelPendingTimeoutTask();
        GameService.Instance.RequestRespawn();
	}

	private void OnResapwnNowClicked()
	{
        CancelPendingTimeoutTask();
        GameService.Instance.RequestRevive();
		AnalyticsService.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.PAID_FOR_RESPAWN, GameDataContainer.ContinueCostCoin);
		AnalyticsService.Instance.LogDecreaseCoins(GameDataContainer.ContinueCostCoin, BranoVex.InAppPurchase.AcquireItemSource.PAY_FOR_RESPAWN.ToString(), "DEFAULT");
		GameSessionAnalyticsService.Instance.PaidRespawnCount++;
	}

    private void OnGameStateChange(Calleza.Enums.GameState state)
    {
        if(state == Calleza.Enums.GameState.LOBBY)
        {
            HideGameContinue();
        }
    }

    private void CancelPendingTimeoutTask()
    {
        // A task that is already cancelled keeps its reference; only a live task is cancelled and
        // cleared.
        if(countDownTask != null && !countDownTask.IsCancelled)
        {
            countDownTask.Cancel();
            countDownTask = null;
        }
    }
    
    public void OnGameOver()
    {
        CancelPendingTimeoutTask();
    }

	public void UpdateTimer(int time)
	{
		// The timer text is updated only while the view is active and enabled.
		if (View.isActiveAndEnabled)
			View.UpdateTimer(time);
	}
}
