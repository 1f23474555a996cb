/*
 * Runs the in-match HUD logic: other game services push score, timer, coins, skill and evolution
 * updates in, and each is forwarded to the view, sometimes with sounds, announcements or
 * leaderboard changes alongside. It also answers the view's per-frame CanSplit and CanPoop
 * questions from character, world and view state, and turns button clicks into WorldService
 * requests. Enable is the setup step for a match: it reloads the split limit, lays out buttons by
 * handedness and fills the skill button and evolution bar. When the selected fish is not ready
 * yet, it subscribes to the fish collection's selection event and retries from there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EatMe.Achievement;
using EatMe.Character;
using EatMe.CameraSystem;
using EatMe.GameData;
using EatMe.Popup;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using EatMe.SeaWeed;
using EatMe.Skills;
using EatMe.UI.Leaderboard;
using EatMe.Util;
using Calleza.Enums;
using BranoVex.Audio;
using BranoVex.Config;
using BranoVex.Network;
using BranoVex.Network.Packets;
using BranoVex.Util;
using UnityEngine;
using EatMe.Config;
using EatMe.Movement;
using Debug = BranoVex.Util.Debug;
using CharacterController = EatMe.Character.CharacterController;
using SkillType = EatMe.Skills.SkillType;

namespace EatMe.UI.Game
{
    using GameState = Calleza.Enums.GameState;
    public class GameController : SingletonController<GameController, IGameView>
    {
        /// <summary>
        /// Food-eaten threshold that at least one of the player's characters must reach before
        /// CanPoop allows the skill; it is 0 until UpdateSkillButton asks ServiceSkills for the
        /// current fish's skill.
        /// </summary>
        private int _minFoodForSkill;
        /// <summary>
        /// Exclusive upper bound on how many characters the player may own when splitting. With the
        /// default 4, owning 3 allows a split and owning 4 does not. Enable replaces it from
        /// settings.
        /// </summary>
        private int _maxSplitAllowed = 4;
        public GameController()
        {
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            RegisterEvent();
        }

        /// <summary>
        /// CanPoop and CanSplit are Func&lt;bool&gt; events that the view invokes every frame, so
        /// these two predicates alone decide whether the buttons are interactable; with several
        /// handlers a multicast Func would return only the last result.
        /// </summary>
        protected void RegisterEvent()
        {
            View.OnClickPoopEvent += OnClickPoop;
            View.OnClickSplitEvent += OnClickSplit;
            View.OnRequestDisconnectPopup += OnRequestDisconnectPopup;
            View.CanPoop += CanPoop;
            View.CanSplit += CanSplit;
            View.OnRequestTakeThumbnailEvent += OnRequestTakeThumbnail;
        }

        private void OnRequestTakeThumbnail()
        {
            Singleton<EveryplayService>.Instance.TakeThumbnail();
        }

        /// <summary>
        /// True shows the disconnection popup through PopupManager, false hides the
        /// DisconnectPopupController directly.
        /// </summary>
        protected void OnRequestDisconnectPopup(bool showPopup)
        {
            if (showPopup)
            {
                ShowDisconnectionGroup();
            }
            else
            {
                HideDisconnectionGroup();
            }
        }

        private void OnGameStateUpdated(GameState gameState)
        {
            View.OnGameStateUpdated(gameState);
        }

        /// <summary>
        /// Runs on every Enable, so each match uses the split limit from the current settings data.
        /// </summary>
        public void UpdateMaxSplitAllowedCount()
        {
            _maxSplitAllowed = GameDataContainer.SettingsData.maxSplicCount;
            Debug.Log("==========>maxSplicCount " + _maxSplitAllowed);
        }

        public void UpdateEvolutionProgressBar(int foodCount)
        {
            View.UpdateEvolutionProgressBar(foodCount);
        }

        /// <summary>
        /// Every dependency is null-checked, so this can run when the movement controls, view or
        /// announcement service no longer exist; the announcement service is also told the game is
        /// over.
        /// </summary>
        public void Disable()
        {
            Debug.Log("GameController.Disable");

            if (MonoSingleton<MovementControls>.Instance != null)
            {
                MonoSingleton<MovementControls>.Instance.Disable();
            }

            if (View != null)
            {
                View.Disable();
            }

            if (MonoSingleton<AnnouncmentService>.Instance != null)
            {
                MonoSingleton<AnnouncmentService>.Instance.OnGameOver();
            }
        }

        /// <summary>
        /// Unlike Disable, the leaderboard and seaweed spawner are used without null checks, so
        /// they must exist when a match is enabled.
        /// </summary>
        public void Enable()
        {
            Debug.Log("GameController.Enable");
            View.Enable();
            UpdateMaxSplitAllowedCount();
            HideDisconnectionGroup();

            // The leaderboard is enabled before ShowLeaderboard is called further down.
            MonoSingleton<ControllerLeaderboard>.Instance.Enable();
            MonoSingleton<SeaWeedSpawner>.Instance.UpdateSeaweedStates();

            if (MonoSingleton<MovementControls>.Instance != null)
            {
                MonoSingleton<MovementControls>.Instance.Enable();
            }

            MonoSingleton<ControllerLeaderboard>.Instance.ShowLeaderboard();
            // These three steps read the current character, config and fish selection, so they run
            // after the view is active.
            UpdateSkillButton();
            UpdateControlUIType();
            UpdateEvolutionBarFishSetData();
        }

        public void UpdateScore(int score)
        {
            // The view shows the high-score blink only when its second argument is false. Passing
            // the negated FIRST_GAME flag means the blink appears only while that config flag is
            // set.
            View.UpdateScore(score,
                !MonoSingleton<ConfigService>.Instance.GetConfigBool(ConfigNames.FIRST_GAME));
        }

        public void UpdateCoins()
        {
            // The stored coin total is narrowed to int for display.
            View.UpdateCoins((int)GameDataContainer.PlayerData.coin);
        }

        public void UpdateTimer(int time)
        {
            View.UpdateTimer(time);
            // The value is treated as remaining seconds. From 10 down, each update pulses the
            // timer red, plays the countdown sound and feeds the continue screen; at 0 both blocks
            // run, so the continue panel is updated and then hidden.
            if (time <= 10)
            {
                PlayTimerAnimation();
                MonoSingleton<AudioService>.Instance.PlaySoundFx(Sound.CountDown, false);
                Singleton<GameContinueController>.Instance.UpdateTimer(time);
            }

            if (time <= 0)
            {
                Singleton<GameContinueController>.Instance.HideGameContinue();
            }
        }
        
        private void PlayTimerAnimation()
        {
            View.PlayTimerAnimation();
        }

        public void ResetEvolutionProgressBar()
        {
            View.ResetEvolutionProgressBar();
        }

        public void ResetScore()
        {
            View.ResetScore();
        }

        public void EatFood(FoodType food)
        {
            // Only fish are counted for announcements; other food types are ignored here.
            if (food == FoodType.Fish)
            {
                MonoSingleton<AnnouncmentService>.Instance.AddFishCount();
            }
        }

        /// <summary>
        /// Only coins eaten by the local player's character trigger feedback, and only when the
        /// coin id still resolves in the spawner.
        /// </summary>
        public void EatCoin(long eaterId, long coinId)
        {
            CharacterController character = MonoSingleton<CharacterManager>.Instance.GetCharacterController(eaterId);

            if (character != null && character.IsMyPlayer)
            {
                CoinController coin = CoinsSpawner.GetInstance().GetCoin(coinId);
                if (coin != null)
                {
                    MonoSingleton<AnnouncmentService>.Instance.EatCoin(coin.CoinType);

                    // The coin type value is passed where the view expects a count, so it sets how
                    // many coin sprites fly. They start from the coin's world position converted
                    // to screen space.
                    View.ShowCoinFlyingAnimation(coin.CoinType,
                        MonoSingleton<ControllerCamera>.Instance.GameCamera.WorldToScreenPoint(
                            coin.transform.position));
                }
            }
        }

        public void LeaderboardPositionChanged(int prev, int curr)
        {
            MonoSingleton<AnnouncmentService>.Instance.OnLeaderboardPositionChanged(prev, curr);
        }
        
        /// <summary>
        /// False starts the view's effect-time display and cooldown for the given seconds; true
        /// cancels both.
        /// </summary>
        public void StatusSkillButton(bool _enabled, float cooldown = 0, float delay = 0)
        {
            View.StatusSkillButton(_enabled, cooldown, delay);
        }

        public void SetToggleSkillStatus(bool _enabled)
        {
            View.SetToggleSkillStatus(_enabled);
        }

        public void SetActiveSkillStatus(bool _enabled)
        {
            View.SetActiveSkillStatus(_enabled);
        }

        public void SetEffectTimeSkillStatus(bool _enabled, float effectTimeInSec= 0)
        {
             View.SetEffectTimeSkillStatus(_enabled, effectTimeInSec);
        }

        public void PlaySolarFlareAnimation(float totalDuration)
        {
            View.PlaySolarFlareAnimation(totalDuration);
        }

        /// <summary>
        /// While the pre-match countdown runs, the timer text is hidden and the leaderboard is
        /// disabled; turning the mode off restores both.
        /// </summary>
        public void SetCountdownTimerMode(bool _enabled)
        {
            View.SetCountdownTimerMode(_enabled);
            if (_enabled)
                MonoSingleton<ControllerLeaderboard>.Instance.Disable();
            else
                MonoSingleton<ControllerLeaderboard>.Instance.Enable();
        }

        public void UpdateEvolutionnTooltip()
        {
            View.UpdateEvolutionnTooltip();
        }

        public AnnouncmentController[] GetAnnouncmentControllers()
        {
            return View.GetAnnouncmentControllers();
        }

        /// <summary>
        /// No local check happens here; the button can only be clicked after CanPoop has made it
        /// interactable.
        /// </summary>
        private void OnClickPoop()
        {
            MonoSingleton<WorldService>.Instance.RequestEggPoop();
        }

        private void OnClickSplit()
        {
            MonoSingleton<WorldService>.Instance.RequestSplit();
        }

        private void ShowDisconnectionGroup()
        {
            MonoSingleton<PopupManager>.Instance.ShowDisconnectionPopup();
        }

        private void HideDisconnectionGroup()
        {
            PopupController<DisconnectPopupController>.Instance.Hide();
        }

        /// <summary>
        /// All four conditions must hold. For example, with a limit of 4, two owned pieces, one
        /// having eaten at least SplitFoodRequired, none protected by a shell, and no skill timer
        /// running, the result is true.
        /// </summary>
        private bool CanSplit()
        {
            if (MonoSingleton<CharacterManager>.Instance.MyCharacterController != null &&
                MonoSingleton<WorldService>.Instance.IsValidSplitRequest())
            {
                IEnumerable<CharacterController> splits =
                    MonoSingleton<CharacterManager>.Instance.GetAllSplitCharactersForOwner(
                        MonoSingleton<CharacterManager>.Instance.MyCharacterController.OwnerId);

                bool canSplitByCount = splits.Count() < _maxSplitAllowed;
                bool foodEnoughForSplit = splits.Any((character => character.FoodEatenCount >= GameDataContainer.WorldData.SplitFoodRequired));
                bool doesNotContainFishOnShWell = !splits.Any((character => character.IsFishProtectingByShell));
                bool buttonReady = !View.IsSkillTimerRunning;
                
                if (canSplitByCount
                    && foodEnoughForSplit
                    && doesNotContainFishOnShWell
                    && buttonReady)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Beyond the existing character and the WorldService check, the skill button must not be
        /// cooling down. At least one piece must reach _minFoodForSkill, and no piece may be
        /// shell-protected. With a minimum of 5 and pieces at 3 and 6, the result is true.
        /// </summary>
        private bool CanPoop()
        {
            if (MonoSingleton<CharacterManager>.Instance.MyCharacterController != null &&
                !View.IsCoolingDown &&
                MonoSingleton<WorldService>.Instance.IsValidPoopEggRequest())
            {
                IEnumerable<CharacterController> splits =
                    MonoSingleton<CharacterManager>.Instance.GetAllSplitCharactersForOwner(
                        MonoSingleton<CharacterManager>.Instance.MyCharacterController.OwnerId);
                bool foodEaternForSkill =
                    splits.Any(character =>
                        character.FoodEatenCount >= _minFoodForSkill);

                bool doesNotContainFishOnShWell = !splits.Any((character => character.IsFishProtectingByShell));
                if (foodEaternForSkill && doesNotContainFishOnShWell)
                    return true;
            }
            return false;
        }


        /// <summary>
        /// A skill type of none means the fish is not resolved yet, so the overload below is
        /// subscribed to the selection event and retries later.
        /// </summary>
        private void UpdateSkillButton()
        {
            if (MonoSingleton<CharacterManager>.Instance.MyCharacterController != null)
            {
                SkillType skill = MonoSingleton<CharacterManager>.Instance.MyCharacterController.FishSkillType;
                if (skill == SkillType.none)
                {
                    Singleton<EatMe.FishCollection.FishCollectionService>.Instance.OnSelectedFishEvent +=
                        UpdateSkillButton;
                }
                else
                {
                    View.UpdateSkillButton(skill);
                }
            }

            // This runs even when the skill type is none, so the threshold is always taken from
            // the current type.
            if (MonoSingleton<CharacterManager>.Instance.MyCharacterController != null)
                _minFoodForSkill = Singleton<Skills.ServiceSkills>.Instance.GetMinRequirementForSkill(MonoSingleton<CharacterManager>.Instance.MyCharacterController.FishSkillType);
        }
        
        private void UpdateControlUIType()
        {
            // Only the LEFT value places buttons on the left holders; any other configured value
            // uses the right ones.
            bool isLeftHanded =  MonoSingleton<ConfigService>.Instance.GetConfigEnum<ButtonPositionType>(ConfigNames.DEFAULT_BUTTON_POSITION) == ButtonPositionType.LEFT; 
            View.UpdateControlUIType(isLeftHanded);
        }

        /// <summary>
        /// When no fish is selected yet, the bar update is deferred to the selection event. The
        /// tooltip is refreshed in both cases.
        /// </summary>
        private void UpdateEvolutionBarFishSetData()
        {
            EatMe.FishCollection.FishSet fishSet = Singleton<EatMe.FishCollection.FishCollectionService>.Instance.GetSelectedFish();
            
            if (fishSet == null)
            {
                Singleton<EatMe.FishCollection.FishCollectionService>.Instance.OnSelectedFishEvent +=
                    UpdateEvolutionBarFishSetData;
            }
            else
            {
                View.UpdateEvolutionBarFishSetData(Singleton<EatMe.FishCollection.FishCollectionService>.Instance.SelectedFishSet);
            }


            UpdateEvolutionnTooltip();
        }
        
            
        /// <summary>
        /// Matches the selection event's signature and unsubscribes itself first, so it fires once
        /// per deferral.
        /// </summary>
        private void UpdateEvolutionBarFishSetData(sbyte fishId, sbyte skinId)
        {
            Singleton<EatMe.FishCollection.FishCollectionService>.Instance.OnSelectedFishEvent -=
                UpdateEvolutionBarFishSetData;
            View.UpdateEvolutionBarFishSetData(Singleton<EatMe.FishCollection.FishCollectionService>.Instance.SelectedFishSet);
        }

        
        /// <summary>
        /// Unsubscribes before retrying, so if the skill is still none the retry subscribes exactly
        /// once again instead of stacking handlers.
        /// </summary>
        private void UpdateSkillButton(sbyte fishId, sbyte skinId)
        {
            Singleton<EatMe.FishCollection.FishCollectionService>.Instance.OnSelectedFishEvent -=
                UpdateSkillButton;
            UpdateSkillButton();
        }
    }
}
