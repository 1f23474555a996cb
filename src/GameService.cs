/*
 * Connects server packets to the match UI. Initialization registers the packet-listener methods
 * and creates the continue, game-over and start controllers. A world game-state packet turns
 * countdown mode on, which hides the timer and disables the leaderboard until the start
 * controller's countdown ends.
 */
using EatMe.GameOver;
using BranoVex.Network;
using Calleza.Enums;
using Calleza.Packets;
using BranoVex.Network.Packets;
using BranoVex.Util;
using UnityEngine.SceneManagement;
using EatMe.UI.Game;
using EatMe.UI.Leaderboard;
using EatMe.Scripts.Util;

public class GameService : Singleton<GameService>
{
    protected override void OnInitialized()
    {
        Server.INSTANCE.RegisterPacketListeners(this);
        GameContinueController gameContinueController = Singleton<GameContinueController>.Instance;
        GameOverController gameOverController = Singleton<GameOverController>.Instance;
        GameStartController gameStartController = Singleton<GameStartController>.Instance;

        Singleton<GameStartController>.Instance.OnCountdownEnd += () =>
        {
            Singleton<GameController>.Instance.SetCountdownTimerMode(false);
        };
    }

    public void RequestRespawn()
    {
        Debug.Log("cm_resume");
        // Plain resume, also used as the fallback when a coin revive fails.
        Server.INSTANCE.SendPacket(new CM_RESUME());
    }

    public void RequestRevive()
    {
        Debug.Log("cm_resume_with_coins");
        Server.INSTANCE.SendPacket(new CM_RESUME_WITH_COINS());
    }

    [PacketListener]
    void OnResumeGameWithCoinFailed(SM_RESUME_WITH_COINS_FAILED packet)
    {
        Debug.LogWarning("Resume Game with coin failed!!");
        // A failed coin revive falls back to a plain respawn.
        RequestRespawn();
    }

    [PacketListener]
    void OnLeaderboardRefresh(SM_WORLD_LEADERBOARD packet)
    {
        MonoSingleton<ControllerLeaderboard>.Instance.RefreshLeaderboard(packet);
        // The same leaderboard packet supplies rank and points to the continue screen.
        Singleton<GameContinueController>.Instance.UpdateRank(packet.currentPlayerPosition);
        Singleton<GameContinueController>.Instance.UpdateKills(packet.currentPlayerPoints);
    }

    [PacketListener]
    void OnWorldGameStateReceived(SM_WORLD_GAME_STATE packet)
    {
        Singleton<GameController>.Instance.SetCountdownTimerMode(true);
        Singleton<GameStartController>.Instance.SetGameStartData(packet);
        Singleton<ServiceGameOver>.Instance.SetGameType(packet.gameType);
    }

    public void OnGameOver()
    {
        Singleton<GameContinueController>.Instance.OnGameOver();
    }
}
