/*
 * Drives the match HUD on screen: score, countdown timer, coin counter, evolution bar and the
 * split and skill buttons. Awake wires the button clicks and caches effect components found under
 * the skill button, including inactive ones. Every frame, Update asks the controller through
 * CanSplit and CanPoop whether each button may be pressed and tints it to match. Passing false to
 * StatusSkillButton starts a coroutine that shows the effect time and then drains the cooldown
 * fill. IsCoolingDown reports whether that coroutine is live, which feeds back into CanPoop. Coin
 * flights and solar-flare removal are scheduled through UnityTaskManager.
 */
using System;
using System.Collections;
using EatMe.Achievement;
using EatMe.GameData;
using EatMe.Skills;
using BranoVex.Util;
using UnityEngine;
using UnityEngine.UI;
using BranoVex.Audio;
using SmartLocalization;
using EatMe.Scripts.GameData;
using Calleza.Enums;
using TMPro;
using EatMe.FishCollection;
using EatMe.Scripts.Util;
using BranoVex.Util.TaskManager;
using SkillType = EatMe.Skills.SkillType;

namespace EatMe.UI.Game
{
    using GameState = Calleza.Enums.GameState;
    public class GameView : MonoBehaviour, IGameView, IView
    {
        /// <summary>
        /// Minutes and seconds padded to two digits; 75 seconds formats as "01:15".
        /// </summary>
        private const string TIMER_FORMAT = "{0:00}:{1:00}";
        public Text Score;
        public Text CoinsCount;
        public TextMeshProUGUI TimerText;
        public Button ButtonSplit;
        public Button ButtonPoop;
        public Image ButtonSkillImage;
        public Image ButtonSplitImage;
        public CanvasGroup NewHighscore;
        public ControllerCoinFly CoinFlyPrefab;
        public Transform CoinFlyAnimationDestination;
        public RectTransform SplitButtonHolderLeft;
        public RectTransform SkillButtonHolderLeft;

        public RectTransform SplitButtonHolderRight;
        public RectTransform SkillButtonHolderRight;

        public AEvolutionProgressBarView evolutionBarView;
        public SkillButtonEffectTimeView effectTimeView;
        /// <summary>
        /// Non-null exactly while the skill cooldown coroutine runs; StatusSkillButton(true) clears
        /// it, including when the coroutine finishes.
        /// </summary>
        private Coroutine cooldownCoroutine;
        /// <summary>
        /// The second child of the skill button; its fill goes from 1 down to 0 over the cooldown.
        /// </summary>
        private Image cooldownImage;


        private DigitAnimation CoinCountAnimation;
        /// <summary>
        /// Flipped after each coin so successive flights alternate their path direction.
        /// </summary>
        private bool coinAnimPathDirection = true;
        private Vector3 localScaleTimeText;
        private ToggleSkillButtonEffect toggleSkillEffect;

        private ActiveSkillButtonEffect activeSkillEffect;
        public event Action OnClickSplitEvent;
        public event Action OnClickPoopEvent;
        public event Action<bool> OnRequestDisconnectPopup;
        public event Func<bool> CanSplit;
        public event Func<bool> CanPoop;
        public event Action OnRequestTakeThumbnailEvent;

        private EffectSolarFlare _effectSolarFlare;
        private RectTransform poopButtonRect;
        private RectTransform splitButtonRect;
        /// <summary>
        /// Zero until the first UpdateCoins call, and used to compute how many coins were gained
        /// since the last update.
        /// </summary>
        private long previousCoinCount;
        private long currentCoinValue;
        /// <summary>
        /// Handle for the scheduled solar-flare removal, so a new flare or Disable can cancel it.
        /// </summary>
        private BranoVex.Util.TaskManager.Task solarFlareRemoveTask;
        private int  currentScore;
        /// <summary>
        /// Loaded from PlayerPrefs on Enable and compared against currentScore for the
        /// new-high-score banner.
        /// </summary>
        private int  highScore;

        public bool IsSkillTimerRunning
        {
            get { return effectTimeView.IsSkillTimerRunning; }
        }

        public bool IsCoolingDown
        {
            get { return cooldownCoroutine != null; }
        }

        bool isNewScore
        {
            get { return currentScore > highScore; }
        }


        private void Awake()
        {
            ButtonSplit.onClick.AddListener(OnClickSplit);
            ButtonPoop.onClick.AddListener(OnClickPoop);

            CoinCountAnimation = CoinsCount.gameObject.AddComponent<DigitAnimation>();
            // Requires the skill button to have at least two children, with an Image on the
            // second.
            cooldownImage = ButtonPoop.transform.GetChild(1).GetComponent<Image>();
            localScaleTimeText = TimerText.transform.localScale;
            toggleSkillEffect = ButtonPoop.GetComponentInChildren<ToggleSkillButtonEffect>(true);
            activeSkillEffect = ButtonPoop.GetComponentInChildren<ActiveSkillButtonEffect>(true);
            _effectSolarFlare = GetComponentInChildren<EffectSolarFlare>(true);
            splitButtonRect = ButtonSplit.GetComponent<RectTransform>();
            poopButtonRect = ButtonPoop.GetComponent<RectTransform>();
            
            // When any announcement finishes showing, a thumbnail request is raised to the
            // controller.
            AnnouncmentController[] announcmentControllers = GetAnnouncmentControllers();
            foreach (AnnouncmentController controller in announcmentControllers)
            {
                controller.OnShowAnnouncmentComplete += OnRequestTakeThumbnail;
            }
        }

        private void OnRequestTakeThumbnail()
        {
            if(OnRequestTakeThumbnailEvent != null)
            {
                OnRequestTakeThumbnailEvent();
            }
        }
        
        /// <summary>
        /// CanSplit and CanPoop are invoked without null checks, so the controller must subscribe
        /// before the first frame in which this object is active.
        /// </summary>
        private void Update()
        {
            UpdateSplitButton();
            UpdatePooButton();
        }

        protected void OnClickSplit()
        {
            if (OnClickSplitEvent != null)
            {
                OnClickSplitEvent();
            }
        }

        protected void OnClickPoop()
        {
            if (OnClickPoopEvent != null)
            {
                OnClickPoopEvent();
            }
        }
        
        /// <summary>
        /// The first call only records the total. Later calls report the gain to achievements, for
        /// example 100 then 130 reports 30. The counter animates to the new value over 0.25
        /// seconds.
        /// </summary>
        public void UpdateCoins(int coin)
        {
            if (previousCoinCount > 0)
            {
                currentCoinValue = coin - previousCoinCount;
                MonoSingleton<AchievementService>.Instance.UpdateCoinCount((int)currentCoinValue);
            }
            CoinCountAnimation.ValueTo(coin, 0.25f);
            previousCoinCount = coin;
        }


        public void Enable()
        {
            gameObject.SetActive(true);
            // PlayerPrefs.GetInt returns 0 when the key is absent, so any positive score then
            // counts as a new high score.
            highScore = PlayerPrefs.GetInt("gameover_highscore");

            NewHighscore.alpha = 0;
        }

        /// <summary>
        /// Cancels a pending flare removal, resets the skill button (stopping any cooldown) and
        /// removes the flare with zero duration, so nothing carries over into the next match.
        /// </summary>
        public void Disable()
        {
            gameObject.SetActive(false);
            if (solarFlareRemoveTask != null)
            {
                solarFlareRemoveTask.Cancel();
                solarFlareRemoveTask = null;
            }

            StatusSkillButton(true, 0.0f);
            RemoveSolarEffect(0);
        }

        public void SetCountdownTimerMode(bool _enabled)
        {
            TimerText.gameObject.SetActive(!_enabled);
        }

        public void UpdateEvolutionnTooltip()
        {
            evolutionBarView.UpdateTooltipVisible();
           
        }

        /// <summary>
        /// Popup and disable handling happen only while the view is active. Skill effects are
        /// cleared for any state other than TABLE, active or not.
        /// </summary>
        public void OnGameStateUpdated(GameState gameState)
        {
            if (gameObject.activeInHierarchy && gameObject.activeSelf)
            {
                if (gameState == GameState.OFFLINE)
                {
                    if (OnRequestDisconnectPopup != null)
                    {
                        OnRequestDisconnectPopup(true);
                    }
                }
                else
                {
                    if (OnRequestDisconnectPopup != null)
                    {
                        OnRequestDisconnectPopup(false);
                    }

                    if (gameState != GameState.TABLE)
                    {
                        // Any online state other than TABLE takes the HUD down.
                        Disable();
                    }
                }
            }

            if(gameState != GameState.TABLE )
            {
                SetToggleSkillStatus(false);
                SetActiveSkillStatus(false);
                SetEffectTimeSkillStatus(false);
            }
        }

        public void UpdateEvolutionProgressBar(int foodCount)
        {
            // Progress updates are dropped while the bar is inactive.
            if (evolutionBarView.IsActive)
            {
                evolutionBarView.UpdateProgressBar(foodCount);
            }
        }

        public void UpdateControlUIType(bool isLeftHanded)
        {
            // World positions are copied from the holder transforms, so the buttons jump to the
            // chosen side.
            poopButtonRect.position = isLeftHanded ? SkillButtonHolderLeft.position : SkillButtonHolderRight.position;
            splitButtonRect.position = isLeftHanded ? SplitButtonHolderLeft.position : SplitButtonHolderRight.position;
        }

        public void UpdateEvolutionBarFishSetData(FishSet fishSet)
        {
            evolutionBarView.SetFishData(fishSet);
            UpdateEvolutionnTooltip();
        }

        public void ResetEvolutionProgressBar()
        {
            evolutionBarView.ResetProgressBar();
        }

        public void ResetScore()
        {
            currentScore = 0;
            this.UpdateScore(this.currentScore, false);
        }

        /// <summary>
        /// The banner alpha follows a sine of time at 5 radians per second. It changes only when a
        /// score update arrives, so the pulse is as frequent as score updates.
        /// </summary>
        public void UpdateScore(int score, bool isFirstGame)
        {
            currentScore = score;
            Score.text = string.Format(LanguageManager.Instance.GetTextValue("game_score"), currentScore);
            if (isNewScore && !isFirstGame)
            {
                NewHighscore.alpha = Mathf.Sin(Time.time * 5);
            }
        }

        public void UpdateTimer(int time)
        {
            // Restores the scale and colour that PlayTimerAnimation changed. For example, 125
            // seconds displays as "02:05".
            TimerText.transform.localScale = localScaleTimeText;
            TimerText.color = Color.white;
            TimerText.text = string.Format(TIMER_FORMAT, time / 60, time % 60);
        }

        public void PlayTimerAnimation()
        {
            TimerText.color = Color.red;

            // The text jumps to three times its size in red, and iTween shrinks it back over 0.25
            // seconds.
            TimerText.transform.localScale = localScaleTimeText * 3.0f;
            iTween.ScaleTo(TimerText.gameObject, localScaleTimeText, 0.25f);
        }

        public void ShowCoinFlyingAnimation(int coins, Vector3 startPosition)
        {
            // Spawns one flying coin per count. Each start point is offset by two separate random
            // unit-circle samples for x and y. Each coin gets a random delay from 1 to 199, since
            // the int overload of Range excludes its upper bound.
            for (; coins > 0; coins--)
            {
                Vector3 start = new Vector3(startPosition.x + UnityEngine.Random.insideUnitCircle.x,
                    startPosition.y + UnityEngine.Random.insideUnitCircle.y, startPosition.z);

                MonoSingleton<UnityTaskManager>.Instance.AddTask(() => StartCoinFly(start), UnityEngine.Random.Range(1, 200));
            }
        }

        public AnnouncmentController[] GetAnnouncmentControllers()
        {
            return GetComponentsInChildren<AnnouncmentController>(true);
        }

        public void SetToggleSkillStatus(bool _enabled)
        {
            if (_enabled == true)
            {
                toggleSkillEffect.StartEffect();
            }
            else
            {
                toggleSkillEffect.StopEffect();
            }
        }

        public void SetActiveSkillStatus(bool _enabled)
        {
            if (_enabled == true)
            {
                activeSkillEffect.StartEffect();
            }
            else
            {
                activeSkillEffect.StopEffect();
            }
        }

        public void SetEffectTimeSkillStatus(bool _enabled, float effectTimeInSec=0)
        {
            if (_enabled == true)
            {
                UnityEngine.Debug.LogFormat("==== SetEffectTimeSkillStatus : {0}", effectTimeInSec);
                effectTimeView.StartEffect(effectTimeInSec);
            }
            else
            {
                effectTimeView.StopEffect();
            }
        }

        /// <summary>
        /// Any pending removal is cancelled first, so overlapping flares do not remove the new
        /// effect early.
        /// </summary>
        public void PlaySolarFlareAnimation(float totalDuration)
        {
            if (solarFlareRemoveTask != null && !solarFlareRemoveTask.IsCancelled)
            {
                solarFlareRemoveTask.Cancel();
                solarFlareRemoveTask = null;
            }

            if (_effectSolarFlare != null)
            {
                float solarEffectDuration = 0.5f;
                float removeAnimationDuration = 0.5f;
                _effectSolarFlare.StartEffect(solarEffectDuration);
                // Removal is scheduled so that the 0.5 second start and 0.5 second removal fit the
                // total duration; a total of 5 seconds gives a delay of (5 - 0.5 - 0.5) * 1000 =
                // 4000.
                solarFlareRemoveTask = MonoSingleton<UnityTaskManager>.Instance.AddTask(() => RemoveSolarEffect(removeAnimationDuration),
                    (long)((totalDuration - solarEffectDuration - removeAnimationDuration) * 1000));
            }
        }

        public void UpdateSkillButton(SkillType skill)
        {
            // The client skill type is mapped to the server type before the icon lookup. The
            // cooldown fill is cleared, but a running cooldown coroutine is not stopped.
            ButtonSkillImage.sprite =
                Singleton<ResourcesService>.Instance.GetSkillIconSprite(
                    SkillUtil.ClientToServerSkillType(skill));
            cooldownImage.fillAmount = 0;
        }

        /// <summary>
        /// False shows the effect time for delay seconds and starts the cooldown coroutine; true
        /// hides the effect time, stops the coroutine and clears the fill.
        /// </summary>
        public void StatusSkillButton(bool _enabled, float cooldown = 0, float delay = 0)
        {
            if (!_enabled)
            {
                SetEffectTimeSkillStatus(true, delay);
                cooldownCoroutine = StartCoroutine(ShowSkillButtonCooldown(cooldown, delay));
            }
            else
            {
                SetEffectTimeSkillStatus(false);
                if (cooldownCoroutine != null)
                {
                    StopCoroutine(cooldownCoroutine);
                    cooldownCoroutine = null;
                    cooldownImage.fillAmount = 0f;
                }
            }
        }

        /// <summary>
        /// The fill is set to 1 and held through the delay, then drops linearly each frame. With a
        /// 4 second cooldown it reads 0.75 after 1 second. Image.fillAmount clamps at 0, which ends
        /// the loop.
        /// </summary>
        private IEnumerator ShowSkillButtonCooldown(float cooldownInSeconds, float delayInSec)
        {
            if (cooldownImage != null)
            {
                cooldownImage.fillAmount = 1f;
                float timepast = 0.0f;
                
                yield return new WaitForSeconds(delayInSec);
                SetEffectTimeSkillStatus(false);

                while (cooldownImage.fillAmount > 0)
                {
                    yield return new WaitForEndOfFrame();
                    timepast += Time.deltaTime;
                    cooldownImage.fillAmount =( cooldownInSeconds - timepast) / cooldownInSeconds;
                }
            }

            // Reached whether or not the image existed; this nulls cooldownCoroutine so
            // IsCoolingDown turns false.
            StatusSkillButton(true);
        }

        protected void RemoveSolarEffect(float duration)
        {
            _effectSolarFlare.RemoveEffect(duration);
        }

        protected void UpdateSplitButton()
        {
            bool canSplit = CanSplit();
            ButtonSplit.interactable = canSplit;
            // The image tint mirrors interactability using the button's own normal and disabled
            // colours.
            ButtonSplitImage.color = ButtonSplit.interactable
                ? ButtonSplit.colors.normalColor
                : ButtonSplit.colors.disabledColor;
        }

        protected void UpdatePooButton()
        {
            bool canPoop = CanPoop();
            // The skill button also stays interactable while a toggle or active skill effect is
            // running, even when CanPoop is false.
            ButtonPoop.interactable = canPoop || toggleSkillEffect.IsToggleActive || activeSkillEffect.IsSkillActivated;
            ButtonSkillImage.color = ButtonPoop.interactable
                ? ButtonPoop.colors.normalColor
                : ButtonPoop.colors.disabledColor;
        }

        protected void StartCoinFly(Vector3 startPosition)
        {
            ControllerCoinFly coinFly = Instantiate(CoinFlyPrefab);
            coinFly.transform.SetParent(CoinFlyAnimationDestination.transform);
            coinFly.transform.position = startPosition;
            // The scale is reset after parenting so the prefab keeps unit scale under the
            // destination. The coin then flies from its local position to the destination's
            // origin.
            coinFly.transform.localScale = Vector3.one;

            coinFly.StartFlying(coinFly.transform.localPosition, Vector3.zero,
                coinAnimPathDirection);
            coinAnimPathDirection = !coinAnimPathDirection;
        }
    }
}
