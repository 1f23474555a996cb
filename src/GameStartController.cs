/*
 * Runs the pre-game countdown: a game-state packet stores the start frame and late bonus and arms
 * a one-shot handler for when loading finishes. That handler shows the intro animation and starts
 * a task repeated at interval 1000, whose ticks recompute seconds left and show the timer, show
 * the bonus, or hide the view.
 */
using System;
using EatMe.Scripts;
using EatMe.Scripts.Util;
using BranoVex.Audio;
using Calleza.Packets;
using BranoVex.Util;
using BranoVex.Util.TaskManager;

public class GameStartController : SingletonController<GameStartController, GameStartView>
{
	private int GameStartFrame;
	private int CurrentFrame;
	private int TimeRemainingInSec;
	private float TimeBonus;
	private Task countdownTask;
	
	public event Action OnCountdownEnd;
	
	public void SetGameStartData (SM_WORLD_GAME_STATE packet)
	{
		GameStartFrame = packet.gameStartFrame;
		TimeBonus = packet.lateBonus;

		// Removing before adding keeps a repeated packet from subscribing the handler twice.
		Singleton<LoadingController>.Instance.OnLoadingFinishedEvent -= PlayGameStartAnimation;
		if (countdownTask != null && !countdownTask.IsCancelled) {
			countdownTask.Cancel ();
		}

		Singleton<LoadingController>.Instance.OnLoadingFinishedEvent += PlayGameStartAnimation;
	}
	
	void PlayGameStartAnimation ()
	{
		// Unsubscribing stops later loading completions from restarting the countdown.
		Singleton<LoadingController>.Instance.OnLoadingFinishedEvent -= PlayGameStartAnimation;

		ComputeRemainingTime();

		View.ShowAnimationTimeLeftComingIn(TimeRemainingInSec > 0);

		countdownTask = MonoSingleton<UnityTaskManager>.Instance.AddRepetableTask (CalculateRemainingTime, 1000);
	}

	private bool CalculateRemainingTime()
	{
		ComputeRemainingTime ();
		// Zero still shows the timer; only negative values reach the bonus or hide branches.
		if(TimeRemainingInSec >= 0)
		{
			MonoSingleton<AudioService>.Instance.PlaySound(Sound.CountDown);
			View.ShowTimer(TimeRemainingInSec);
		}
		else if(TimeBonus > 1)
		{
			View.ShowTimeBonusAnimation(TimeBonus);
		}
		else
		{
			Disable();
		}
		if(TimeRemainingInSec <= 0 && OnCountdownEnd != null)
		{
			OnCountdownEnd.Invoke();
		}
		return TimeRemainingInSec > 0;
	}

	public void Disable()
	{
		View.ShowGameStart(false);
	}

	void ComputeRemainingTime ()
	{
		// Integer math truncates toward zero: 90 frames at duration 50 gives 4500/1000 = 4, and
		// -10 frames gives 0.
		TimeRemainingInSec = (GameStartFrame - MonoSingleton<WorldService>.Instance.CurrentRenderFrame)* EatMe.Scripts.GameData.GameDataContainer.WorldData.FrameDuration / 1000;
	}
}
