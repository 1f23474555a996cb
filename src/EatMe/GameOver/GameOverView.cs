/*
 * Drives the end-of-match screen: a horizontally scrolling row of result cards, one per player,
 * plus a reward popup and share buttons. GenerateResults fills the row from a pool of card views
 * and records the container position that centres each card. Update, the arrow buttons and the
 * drag callbacks then move the container toward one of those positions and report the focused
 * index through OnCurrentPositionChanged. ShowGameOver(true) starts a coroutine that flies the
 * game over title, steps the focus through the podium places down to the local player's rank and
 * plays a medal effect. Button clicks here and in the reward popup are re-raised as public events
 * for an outside controller.
 */
namespace EatMe.GameOver
{
    using EatMe.Ads;
    using EatMe.GameData;
    using EatMe.Scripts.Util;
    using EatMe.Tutorial;
    using EatMe.UI.Loading;
    using EatMe.UI.Lobby_2_0;
    using BranoVex.Util;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;
    using Calleza.Enums;
    using SmartLocalization;
    using Debug = BranoVex.Util.Debug;
    using EatMe.FishBowl;

    public class GameOverView : MonoBehaviour, IView
    {
        /// <summary>
        /// Raised with the index of the card now in focus, both from UpdatePosition and from
        /// FindClosestFrom when the nearest card changes; each card view subscribes to it in
        /// GenerateResults.
        /// </summary>
        public event Action<int> OnCurrentPositionChanged;
        public event Action OnRequestBonusPopupEvent;
        public event Action OnClaimRewardClickedEvent;

        public event Action OnMatchOverAnimationCompleted;
        public event Action OnDiscardReward;
        public event Action<sbyte> OnClaimRewardByCurrency;
        public event Action<sbyte> OnClaimRewardByVideo;
        public event Action<long> OnRequetingProfile;
        public event Action OnRequestContinueWithoutReward;

        public event Action OnShareVideoClickedEvent;
        public event Action OnShareImageClickedEvent;

        /// <summary>
        /// Subscriptions are forwarded straight to PlayerStatsView, so the handlers are stored on
        /// that view and not on this one.
        /// </summary>
        public event Action OnLeveledUpAnimationEvent
        {
            add { PlayerStatsView.OnLeveledUpAnimationEvent += value; }
            remove { PlayerStatsView.OnLeveledUpAnimationEvent -= value; }
        }

        public Transform ScreensContainer; //PanelContainer
        public CanvasGroup canvasGroup;
        /// <summary>
        /// Pool of card views reused across matches. Code below reads entry i as the card for
        /// positionsList[i] and for focus index i, so pool order has to match result order.
        /// </summary>
        private List<ResultContentView> ContentControllerList = new List<ResultContentView>();
        private RectTransform contentRect;

        private int Screens;
        private int StartingScreen;
        /// <summary>
        /// Index of the local player's result. It picks the medal effect and how far the intro
        /// steps; it keeps its previous value if no result is marked as the local player.
        /// </summary>
        private int MyPosition;

        public ScrollRect scrollRect;
        public Transform scrollCenter;
        public GameObject ResultObject;

        public PlayerStatsRewardView PlayerStatsView;
        public GameOverRewardPopupView RewardPopupView;

        /// <summary>
        /// Container local positions that centre each card, captured once per GenerateResults;
        /// indices match the results list.
        /// </summary>
        private List<Vector3> positionsList;
        private Vector3 lerpTarget;
        /// <summary>
        /// While true, Update eases the container toward lerpTarget; OnDrag clears it so the easing
        /// does not pull against the user's drag.
        /// </summary>
        private bool lerp;

        private int currentPos;
        private int prevPos;

        private float xPos;

        private GameObject prefab;

        public void ShowGameOver(bool flag)
        {
            this.gameObject.SetActive(flag);

            if (flag)
            {
                ShowMatchOverAnimation();
                if (!Singleton<TutorialStateService>.Instance.IsPlayingTutorial)
                {
                    SetVideoButton(MonoSingleton<AdsService>.Instance.RewardableVideoAdReady);
                }

            }
            else
            {
                Clear();
            }
        }

        void Awake()
        {
            // With inertia off the row stops as soon as the drag ends, so the snap lerp started in
            // DragEnd is the only motion afterwards.
            scrollRect.inertia = false;
            lerp = false;
            contentRect = ScreensContainer.GetComponent<RectTransform>();
            GameStatsSubView.SetActive(false);
            // The title's position in the layout becomes the midpoint where it pauses during the
            // intro.
            AnimationMidPosition = GameOverText.transform.localPosition;
            ShareButton.OnShareVideoClickedEvent += OnShareVideoClicked;
            ShareButton.OnShareImageClickedEvent += OnShareImageClicked;

            LeftArrowBtn.onClick.AddListener(OnLeftArrowClicked);
            RightArrowBtn.onClick.AddListener(OnRightArrowClicked);
            ScreenButton.onClick.AddListener(OnSkipAnimationClicked);
            iTween.Init(GameOverText.gameObject);
            // Shared tween settings. AnimateMatchOverText overwrites the position entry before
            // each MoveTo, so both title moves use the same duration and easing.
            tweenOptions = new Hashtable {
                { "isLocal", true },
                { "time", TextFlyDuration },
                { "position", AnimationMidPosition },
                { "easetype", iTween.EaseType.easeInOutBack }
            };


            UIParticalCamera = MonoSingleton<ControllerParticleCamera>.Instance.CameraTransform;
            InitLocalisation();
            RewardPopupView.OnRequestCliamEvent += OnClaimRewardClicked;
            RewardPopupView.OnRequestUnlockNowEvent += OnUnlockBtnClicked;
            RewardPopupView.OnRequestDiscardEvent += OnDiscardClicked;
            // Re-raised as this view's own event so the outside controller needs to subscribe only
            // here.
            PlayerStatsView.OnRequestBonusPopupEvent += () =>
            {
                if (OnRequestBonusPopupEvent != null)
                {
                    OnRequestBonusPopupEvent();
                }
            };

            PlayerStatsView.OnStatsRewardViewUpdated += (PlayerResultStats stats) =>
            {
                CenterUserName.text = stats.Name;
            };

            DragBlockerImage.SetActive(false);

            ContinueButton.onClick.AddListener(OnContinueClicked);

        }



        void Start()
        {
            if (!Singleton<TutorialStateService>.Instance.IsPlayingTutorial)
            {
                SetVideoButton(MonoSingleton<AdsService>.Instance.RewardableVideoAdReady);
            }

        }

        private void InitLocalisation()
        {
            okString = LanguageManager.Instance.GetTextValue("Button_Ok");
            RewardPopupView.Localization();
        }

        void Update()
        {
            if (lerp)
            {
                // Exponential easing: each frame covers 10*deltaTime of the remaining gap, about a
                // sixth of it at 60 fps, so the motion slows near the target until the 0.001
                // threshold ends it.
                ScreensContainer.localPosition = Vector3.Lerp(ScreensContainer.localPosition, lerpTarget, 10 * Time.deltaTime);

                if (Vector3.Distance(ScreensContainer.localPosition, lerpTarget) < 0.001f)
                {
                    lerp = false;
                }

                // Card distances are refreshed on every animated frame, so cards can react to how
                // close they are to the centre.
                CalculateDistanceAndUpdatePosition();
            }
        }
        /// <summary>
        /// Sets the focus index, starts the ease toward that card and notifies subscribers; pos
        /// must be a valid index into positionsList.
        /// </summary>
        public void UpdatePosition(int pos)
        {
            lerp = true;
            currentPos = pos;
            lerpTarget = positionsList[currentPos];

            if (OnCurrentPositionChanged != null)
            {
                OnCurrentPositionChanged(currentPos);
            }
        }

        private void OnRequestProfile(long id)
        {
            Debug.Log("Requesting profile : " + id);
            OnRequetingProfile(id);
        }

        /// <summary>
        /// Steps are clamped to the first and last card; UpdatePosition is handed the
        /// already-changed currentPos.
        /// </summary>
        void OnLeftArrowClicked()
        {
            if (currentPos > 0)
            {
                currentPos--;
                UpdatePosition(currentPos);
            }

        }
        void OnRightArrowClicked()
        {
            if (currentPos < positionsList.Count - 1)
            {
                currentPos++;
                UpdatePosition(currentPos);
            }
        }

        /// <summary>
        /// Only sets a flag; AnimateMatchOverText checks it between steps to drop the longer waits
        /// and jump to the local player's card.
        /// </summary>
        void OnSkipAnimationClicked()
        {
            isSkipped = true;
            ScreenButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Snaps to the nearest card after a drag. FindClosestFrom sets currentPos as a side
        /// effect, and UpdatePosition reuses it, assigning the same target again.
        /// </summary>
        public void DragEnd()
        {
            if (scrollRect.horizontal)
            {
                lerp = true;
                lerpTarget = FindClosestFrom(ScreensContainer.localPosition, positionsList);
                UpdatePosition(currentPos);
            }
        }

        /// <summary>
        /// During a drag the lerp is stopped so the user moves the container directly, while the
        /// focused index and card distances still follow the drag.
        /// </summary>
        public void OnDrag()
        {
            lerp = false;
            lerpTarget = FindClosestFrom(ScreensContainer.localPosition, positionsList);
            CalculateDistanceAndUpdatePosition();
        }

        /// <summary>
        /// When the rewarded slot equals this value, SetupButtons treats the slots as full; it is
        /// also the slot argument of both claim-reward events.
        /// </summary>
        private sbyte unlockNowSlot = 4;


        /// <summary>
        /// Intro timings in seconds. The title flies in over 0.5 s and stays 1 s, so 1.5 s pass
        /// before it flies out.
        /// </summary>
        private float TextFlyDuration = 0.5f;
        private float TextStayDuration = 1f;
        private float RibbonAnimationDelay = 0.5f;
        private float RibbonAnimationDuration = 1f;
        private float RibbonParticleDuration = 3f;

        public GameObject DragBlockerImage;

        /// <summary>
        /// Rebuilds the card row for a new match. positionsList is created here, so this must run
        /// before anything that focuses a card.
        /// </summary>
        public void GenerateResults(List<PlayerResultStats> results)
        {
            canvasGroup.alpha = 1f;
            HideRewardPopup();

            IsPlayingIntroSequence = true;

            // Unhooks every pooled card first, so a reused card is not subscribed to
            // OnCurrentPositionChanged twice.
            Clear();

            Screens = results.Count;
            // 225 units of width per gap between cards, e.g. 5 results give a width of 900.
            contentRect.sizeDelta = new Vector2((Screens - 1) * 225, 0);

            // Pivot x is half the centre area's width as a fraction of the content width, which
            // offsets the content's reference point by half that area.
            contentRect.pivot = new Vector2((scrollCenter.GetComponent<RectTransform>().rect.width * 0.5f) / contentRect.rect.width, 0.5f);


            positionsList = new List<Vector3>();

            if (Screens > 0)
            {
                for (int i = 0; i < Screens; i++)
                {
                    // Scrolls to card i's normalised spot (for 5 cards: 0, 0.25, 0.5, 0.75, 1),
                    // then records the container position the scroll rect produced; these
                    // snapshots become the snap targets.
                    scrollRect.horizontalNormalizedPosition = (float)i / (Screens - 1);

                    ResultContentView resultView = GetResultContentView();

                    // Wires the card to focus requests, the stats panel and profile requests.
                    resultView.RegisterListeners(UpdatePosition, PlayerStatsView, OnRequestProfile);

                    OnCurrentPositionChanged += resultView.OnPositionChanged;
                    resultView.SetParameters(i, results[i]);

                    positionsList.Add(ScreensContainer.localPosition);
                    if (results[i].IsMyPlayer)
                    {
                        MyPosition = i;
                        // Only the local player's card plays its stats animation.
                        resultView.PlayStatsAnimation();
                    }
                    // The intro always begins with focus on the first card.
                    StartingScreen = 0;
                }

            }
            isSkipped = false;
            ScreenButton.gameObject.SetActive(true);

        }

        private ResultContentView GetResultContentView()
        {
            // Takes the first card not in use and instantiates a new one only when all are taken,
            // so the pool grows to the largest result count seen.
            ResultContentView resultContentView = ContentControllerList.FirstOrDefault(resultView => resultView.IsUsed == false);

            if (resultContentView == null)
            {
                GameObject go = GameObject.Instantiate(ResultObject);
                go.transform.SetParent(ScreensContainer);
                go.transform.GetComponent<RectTransform>().sizeDelta = Vector2.one;
                resultContentView = go.GetComponent<ResultContentView>();
                ContentControllerList.Add(resultContentView);
            }
            return resultContentView;
        }

        //This is called after the GameStatsView subview has appeared
        private void OnShowGameOverStatsSubView()
        {
            // Only ranks 0, 1 and 2 get a medal effect. Each is created under the particle camera
            // on first use, 10 units in front of it, and reused in later matches.
            GameObject effectObject;
            if (MyPosition == 0)
            {
                if (GoldEffect == null)
                {
                    effectObject = GameObject.Instantiate(GoldEffectPrefab);
                    effectObject.transform.SetParent(UIParticalCamera);
                    effectObject.transform.localPosition = new Vector3(0, 0, 10);
                    GoldEffect = effectObject.GetComponent<MedalEffects>();
                }
                GoldEffect.PlayActive(true);
            }

            if (MyPosition == 1)
            {
                if (SilverEffect == null)
                {
                    effectObject = GameObject.Instantiate(SilverEffectPrefab);
                    effectObject.transform.SetParent(UIParticalCamera);
                    effectObject.transform.localPosition = new Vector3(0, 0, 10);
                    SilverEffect = effectObject.GetComponent<MedalEffects>();
                }
                SilverEffect.PlayActive(true);
            }

            if (MyPosition == 2)
            {
                if (BronzeEffect == null)
                {
                    effectObject = GameObject.Instantiate(BronzeEffectPrefab);
                    effectObject.transform.SetParent(UIParticalCamera);
                    effectObject.transform.localPosition = new Vector3(0, 0, 10);
                    BronzeEffect = effectObject.GetComponent<MedalEffects>();
                }
                BronzeEffect.PlayActive(true);

            }
        }


        private void PlayFishAniamtion()
        {
            // Plays the fish animation on the card that currently has focus, relying on pool order
            // matching positionsList.
            ContentControllerList[currentPos].PlayFishAnimation();
        }


        //Increase the scale of objects when animating from middle to either sides
        void SetupTop3Animation()
        {
            // The jump to 1.2 is instant; SetupNormalRankAnimation eases it back to 1 over one
            // second.
            scrollRect.transform.localScale = Vector3.one * 1.2f;
        }

        //Resetting the scale to normal when animating normal ratings
        void SetupNormalRankAnimation()
        {
            iTween.ScaleTo(scrollRect.gameObject, iTween.Hash("scale", Vector3.one * 1f, "easetype", iTween.EaseType.linear, "time", 1.0f));
        }

        /// <summary>
        /// Stops the medal effects and detaches every pooled card, whether or not it was shown last
        /// match; positionsList is left for GenerateResults to replace.
        /// </summary>
        private void Clear()
        {
            if (GoldEffect != null) GoldEffect.PlayActive(false);
            if (SilverEffect != null) SilverEffect.PlayActive(false);
            if (BronzeEffect != null) BronzeEffect.PlayActive(false);

            ContentControllerList.ForEach(view =>
            {
                OnCurrentPositionChanged -= view.OnPositionChanged;
                view.DeregisterListeners();
            });

        }

        /// <summary>
        /// Returns the nearest stored position and, as a side effect, sets currentPos to its index,
        /// raising OnCurrentPositionChanged only if the index changed. Ties keep the earlier index
        /// because the comparison is strict; an empty list returns Vector3.zero and leaves
        /// currentPos unchanged.
        /// </summary>
        Vector3 FindClosestFrom(Vector3 start, List<Vector3> positions)
        {
            Vector3 closest = Vector3.zero;

            float maxDistance = float.PositiveInfinity;

            prevPos = currentPos;
            for (int i = 0; i < positions.Count; i++)
            {
                if (Vector3.Distance(start, positions[i]) < maxDistance)
                {
                    maxDistance = Vector3.Distance(start, positions[i]);
                    closest = positions[i];
                    currentPos = i;
                }
            }

            if (currentPos != prevPos)
            {
                if (OnCurrentPositionChanged != null) OnCurrentPositionChanged(currentPos);
            }
            return closest;
        }
        /// <summary>
        /// Scrolls from StartingScreen, then starts the ease to that card and refreshes distances
        /// at once instead of waiting for the next Update.
        /// </summary>
        public void StartScreen()
        {

            scrollRect.horizontalNormalizedPosition = (float)(StartingScreen - 1) / (Screens - 1);
            prevPos = 0;
            UpdatePosition(StartingScreen);
            CalculateDistanceAndUpdatePosition();
        }

        /// <summary>
        /// Sends each card its distance, rounded to an int, from the container's current position
        /// to that card's centred position; 0 means the card is centred.
        /// </summary>
        private void CalculateDistanceAndUpdatePosition()
        {
            for (int i = 0; i < positionsList.Count; i++)
            {
                ContentControllerList[i].OnDistanceUpdated(Mathf.RoundToInt(Vector3.Distance(ScreensContainer.localPosition, positionsList[i])));

            }
        }

        //Watching rewardable video, claim btn show only when reward is there
        private void OnClaimRewardClicked()
        {
            HideRewardPopup();
            if (OnClaimRewardClickedEvent != null)
            {
                OnClaimRewardClickedEvent();
            }
        }

        //Sharing buttons
        private void OnShareVideoClicked()
        {
            if (OnShareVideoClickedEvent != null)
            {
                OnShareVideoClickedEvent();
            }
        }

        private void OnShareImageClicked()
        {
            if (OnShareImageClickedEvent != null)
            {
                OnShareImageClickedEvent();
            }
        }



        /// <summary>
        /// Derives hasReward (a rarity is given or coins &gt; 0) and whether the slot is full,
        /// passes both to the popup, and hides the arrows whenever there is a reward.
        /// </summary>
        public void SetupButtons(FishBowlRarity? rarity, sbyte slot, short coins, int ammountToOpen, bool canUnlockByVideo, bool swapAllowed,int noOfAds)
        {
            Debug.Log("SetupButtons : " + rarity + " coins : " + coins + " amt : " + ammountToOpen + " video " + canUnlockByVideo);

            // E.g. slot 4 counts as full, so the popup shows unlock and discard instead of claim.
            var isSlotFull = slot == unlockNowSlot;

            hasReward = rarity != null || coins > 0;
            Debug.Log("HasReward111 : " + hasReward);

            // Kept for OnUnlockBtnClicked, which uses it to choose the video path over currency.
            this.canUnlockByVideo = canUnlockByVideo;

            RewardPopupView.SetButtons(hasReward, isSlotFull, canUnlockByVideo, ammountToOpen, swapAllowed, noOfAds);
            ContinueButton.gameObject.SetActive(true);

            LeftArrowBtn.gameObject.SetActive(!hasReward);
            RightArrowBtn.gameObject.SetActive(!hasReward);
        }

        public void SetVideoButton(bool available)
        {
            RewardPopupView.SetVideoButton(available);
        }
        private bool isFromLobby;
        public bool IsPlayingIntroSequence;

        private bool isSkipped;


        private void ShowMatchOverAnimation()
        {
            // The title fly-in is skipped when the game is loaded and the lobby is showing.
            isFromLobby = MonoSingleton<GameLoader>.Instance.GameLoaded && Singleton<LobbyController>.Instance.IsLobbyShowing;
            GameStatsSubView.SetActive(false);
            GameOverAnimationSubView.SetActive(true);


            StartCoroutine(AnimateMatchOverText());
        }

        #region GameOver Animation
        public GameObject GameStatsSubView;
        public GameObject GameOverAnimationSubView;
        public Text GameOverText;
        public Transform AnimationStartPosition;
        public Transform AnimationEndPosition;
        public GameObject GoldEffectPrefab;
        public GameObject SilverEffectPrefab;
        public GameObject BronzeEffectPrefab;

        private MedalEffects GoldEffect;
        private MedalEffects SilverEffect;
        private MedalEffects BronzeEffect;

        private Transform UIParticalCamera;

        private Vector3 AnimationMidPosition;
        private Hashtable tweenOptions;

        /// <summary>
        /// Intro sequence. With MyPosition 1 and no skip: focus card 0, wait 0.5 s, play its fish,
        /// wait 1 s, focus card 1, wait 0.5 s, play, start the silver effect, wait 1 s, scale back;
        /// the final jump is not taken because MyPosition is not above 2.
        /// </summary>
        private IEnumerator AnimateMatchOverText()
        {
            if (!isFromLobby)
            {
                GameOverText.transform.localPosition = AnimationStartPosition.localPosition;
                // Reset on each run because the previous run left the shared table holding the end
                // position.
                tweenOptions["position"] = AnimationMidPosition;
                iTween.MoveTo(GameOverText.gameObject, tweenOptions);
                yield return new WaitForSeconds(TextFlyDuration + TextStayDuration);

                tweenOptions["position"] = AnimationEndPosition.localPosition;
                iTween.MoveTo(GameOverText.gameObject, tweenOptions);
                yield return new WaitForSeconds(TextFlyDuration);
            }
            GameOverAnimationSubView.SetActive(false);
            GameStatsSubView.SetActive(true);

            PlayerStatsView.SetInitPosition();
            // Continue stays hidden until the sequence reaches its end.
            ContinueButton.gameObject.SetActive(false);
            SetupTop3Animation();


            UpdatePosition(StartingScreen);


            yield return new WaitForSeconds(RibbonAnimationDelay);
            PlayFishAniamtion();

            // Skipping removes the ribbon-duration waits, but the shorter delays before each fish
            // animation still run.
            if (!isSkipped)
                yield return new WaitForSeconds(RibbonAnimationDuration);

            // Podium places are visited in order only up to the player's own rank, e.g. rank 2
            // visits cards 1 and 2; a skip stops the walk.
            if (MyPosition > 0 && !isSkipped)
            {
                UpdatePosition(1);
                yield return new WaitForSeconds(RibbonAnimationDelay);
                PlayFishAniamtion();
            }

            if (MyPosition > 1 && !isSkipped)
            {
                yield return new WaitForSeconds(RibbonAnimationDuration);

                UpdatePosition(2);
                yield return new WaitForSeconds(RibbonAnimationDelay);
                PlayFishAniamtion();
            }

            OnShowGameOverStatsSubView();
            if (!isSkipped)
                yield return new WaitForSeconds(RibbonAnimationDuration);
            SetupNormalRankAnimation();

            // Ranks below the podium, or any skipped run, jump straight to the player's card.
            if (MyPosition > 2 || isSkipped)
            {
                UpdatePosition(MyPosition);
                yield return new WaitForSeconds(RibbonAnimationDelay);
                PlayFishAniamtion();
            }

            ContinueButton.gameObject.SetActive(true);
            PlayerStatsView.PlaySlideInAnimation();

            // Raised before the particle wait, so listeners act while the medal effect still
            // plays.
            if (OnMatchOverAnimationCompleted != null)
            {
                OnMatchOverAnimationCompleted();
            }

            // Medals run 3 s after completion before stopping, and IsPlayingIntroSequence stays
            // true until then.
            yield return new WaitForSeconds(RibbonParticleDuration);
            if (GoldEffect != null) GoldEffect.PlayActive(false);
            if (SilverEffect != null) SilverEffect.PlayActive(false);
            if (BronzeEffect != null) BronzeEffect.PlayActive(false);
            IsPlayingIntroSequence = false;

        }
        #endregion


        #region OnComplete of Animation/Request
        /// <summary>
        /// Passes slot 0, no video and no ads, so the slot never counts as full and the popup
        /// offers claim whenever there is a reward.
        /// </summary>
        public void UpdateRewardData(FishBowlRarity? rarity, short coins)
        {
            SetupButtons(rarity, 0, coins, 0, false, false, 0);
            RewardPopupView.SetRewardImage(rarity, coins);
        }

        public void OnRewardCliamed()
        {
        }

        public void UpdateShareImage(Texture2D tex)
        {
            ShareButton.UpdateImage(tex);
        }

        public void UpdateShareVideoEnable(bool isVideoReady)
        {
            ShareButton.UpdateShareButton(isVideoReady);
        }

        /// <summary>
        /// Same as UpdateRewardData, but with the real slot, unlock cost, video and ad details.
        /// </summary>
        public void UpdatePlayerStats(FishBowlRarity? rarity, sbyte rewardedFishBlowSlot, short coins, int costToOpen, bool unlockByVideo, bool isSwapAllowed, int noOfAdsAvailable)
        {
            SetupButtons(rarity, rewardedFishBlowSlot, coins, costToOpen, unlockByVideo, isSwapAllowed,noOfAdsAvailable);
            RewardPopupView.SetRewardImage(rarity, coins);
        }

        private void ShowRewardPopup()
        {
            RewardPopupView.SetActive(true);
        }

        private void HideRewardPopup()
        {
            RewardPopupView.SetActive(false);
        }


        private void DisableResult()
        {
            PlayerStatsView.SetActive(false);
            contentRect.gameObject.SetActive(false);
            ContinueButton.gameObject.SetActive(false);
        }

        private void EnableResult()
        {
            PlayerStatsView.SetActive(true);
            contentRect.gameObject.SetActive(true);
            ContinueButton.gameObject.SetActive(true);
        }
        /// <summary>
        /// Video is chosen only when the match allows it and the popup did not force currency; the
        /// popup is hidden after either path.
        /// </summary>
        private void OnUnlockBtnClicked(bool forceCurrency = false)
        {
            if (canUnlockByVideo && !forceCurrency)
            {
                OnClaimByVideoClicked();
            }
            else
            {
                OnClaimByCurrencyClicked();
            }
            HideRewardPopup();
        }

        private void OnDiscardClicked()
        {
            if (OnDiscardReward != null)
            {
                OnDiscardReward();
            }
            HideRewardPopup();
        }

        private void OnClaimByCurrencyClicked()
        {
            if (OnClaimRewardByCurrency != null)
            {
                // Both claim events carry unlockNowSlot, not the slot given to SetupButtons.
                OnClaimRewardByCurrency(unlockNowSlot);
            }
            HideRewardPopup();
        }

        private void OnClaimByVideoClicked()
        {
            if (OnClaimRewardByVideo != null)
            {
                OnClaimRewardByVideo(unlockNowSlot);
            }
            HideRewardPopup();
        }

        /// <summary>
        /// Continue opens the popup while a reward is pending; otherwise it asks the controller to
        /// move on.
        /// </summary>
        private void OnContinueClicked()
        {
            if (hasReward)
            {
                ShowRewardPopup();
            }
            else
            {
                if (OnRequestContinueWithoutReward != null)
                {
                    OnRequestContinueWithoutReward();
                }
            }
        }
        #endregion


        string unlockNowString, watchVideoString, slotsFullString, discardString, fishBowlLostString, claimString, okString;

        public SharePanelView ShareButton;
        public Button LeftArrowBtn;
        public Button RightArrowBtn;

        public Button ScreenButton;

        public GameObject CenterNameObject;
        public Text CenterUserName;
        public Text ContinueButtonText;
        public Button ContinueButton;


        bool canUnlockByVideo = false;
        /// <summary>
        /// Set by SetupButtons and read by OnContinueClicked.
        /// </summary>
        bool hasReward = false;
    }
}
