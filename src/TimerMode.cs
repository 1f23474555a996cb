/*
 * Drives the in-game countdown from server packets. A world game-state packet sets the end frame
 * and starts a repeating one-second task that converts the remaining frames to seconds and pushes
 * them to the game UI. A match-end packet cancels that task.
 */
using Calleza.Packets;
using EatMe.Scripts.Util;
using BranoVex.Util;
using BranoVex.Util.TaskManager;
using UnityEngine;
using BranoVex.Network.Packets;
using BranoVex.Network;
using Debug = BranoVex.Util.Debug;

public class TimerMode : MonoSingleton<TimerMode>
{
    public int RemainingSec;
    private int endFrameId;

    Task timerTask;

    void Start()
    {
        BranoVex.Network.Server.INSTANCE.RegisterPacketListeners(this);
    }

    bool CalculateTime()
    {
        // For example, 600 frames left at 50 ms per frame gives 600 * 50 / 1000 = 30 seconds, with
        // FloorToInt rounding down.
        RemainingSec = Mathf.FloorToInt((endFrameId - MonoSingleton<WorldService>.Instance.CurrentRenderFrame) * (float)EatMe.Scripts.GameData.GameDataContainer.WorldData.FrameDuration / 1000f);
        Singleton<EatMe.UI.Game.GameController>.Instance.UpdateTimer(RemainingSec);
        return RemainingSec > 0;
    }

    [PacketListener]
    void OnReceiveWorldGameState(SM_WORLD_GAME_STATE worldGameState)
    {
        Debug.Log("================SM_WORLD_GAME_STATE : " + worldGameState.gameEndFrame);
        this.endFrameId = worldGameState.gameEndFrame;
        // Cancels any earlier task so that a repeated state packet does not leave two timers
        // running.
        this.CancelPendingTimerTask();
        timerTask = MonoSingleton <UnityTaskManager>.Instance.AddRepetableTask(CalculateTime, 1000L, true);
    }

    [PacketListener]
    void OnReceiveMatchEnd(SM_DEATH_MATCH_END deathMatchEnd)
    {
        this.CancelPendingTimerTask();
    }

    void CancelPendingTimerTask()
    {
        if (this.timerTask != null && !timerTask.IsCancelled)
        {
            timerTask.Cancel();
        }
    }
}
