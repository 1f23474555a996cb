using System;
using BranoVex.Util;
using EatMe.FishCollection;
using UnityEngine;

namespace EatMe.UI.Game
{
    public interface IGameView : IView
    {
        event Action OnClickSplitEvent;
        event Action OnClickPoopEvent;
        event Action<bool> OnRequestDisconnectPopup;
        event Func<bool> CanSplit;
        event Func<bool> CanPoop;
        event Action OnRequestTakeThumbnailEvent;
        bool IsSkillTimerRunning { get; }
        bool IsCoolingDown { get; }
        void Enable();
        void Disable();
        void UpdateCoins(int coin);
        void SetCountdownTimerMode(bool _enabled);
        void UpdateEvolutionnTooltip();
        void OnGameStateUpdated(Calleza.Enums.GameState gameState);
        void UpdateEvolutionProgressBar(int foodCount);
        void UpdateControlUIType(bool isLeftHanded);
        void UpdateEvolutionBarFishSetData(FishSet fishSet);
        void ResetEvolutionProgressBar();
        void ResetScore();
        void UpdateScore(int score, bool isFirstGame);
        void UpdateTimer(int time);
        void PlayTimerAnimation();
        void ShowCoinFlyingAnimation(int coins, Vector3 startPosition);
        AnnouncmentController[] GetAnnouncmentControllers();
        void SetToggleSkillStatus(bool _enabled);
        void SetActiveSkillStatus(bool _enabled);
        void SetEffectTimeSkillStatus(bool _enabled, float effectTimeInSec = 0);
        void PlaySolarFlareAnimation(float totalDuration);
        void UpdateSkillButton(EatMe.Skills.SkillType skill);
        void StatusSkillButton(bool _enabled, float cooldown = 0, float delay = 0);
    }
}
