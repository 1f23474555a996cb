/*
 * Reveals a list of fish bowl rewards one at a time in a Unity popup. DisplayRewards stores the
 * rewards and bowl rarity, then runs StartAnimation, which shows the first reward by itself when
 * the start state ends. After that, each close-button click either shows the next reward or, once
 * the index has passed the last reward, plays the close animation and raises OnRequestClose. A
 * reward is shown in two steps: UpdateReward fills either the currency panel or the item panel and
 * fish grid, then ShowReward animates it, plays sounds, runs the experience bars and may raise
 * OnRequestLobbyTutorial. The coroutines share isAnimationPlaying and isShowingReward, and these
 * flags make clicks wait for running animations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

using Calleza.Enums;

using Calleza.Packets;

using EatMe.FishBowl;

using BranoVex.Audio;
using BranoVex.Util;

using SmartLocalization;

using EatMe.Scripts.Util;
using EatMe.Tutorial;

using Debug = BranoVex.Util.Debug;

namespace EatMe.Popup
{
    public class FishBowlRewardPopupView : MonoBehaviour, IFishBowlRewardPopupView, IView
    {
        private const string START_ANIMATION_STATE_NAME = "Start";
        private const string SHOW_REWARD_STATE_NAME = "ShowReward";
        private const string CLOSE_ANIMATION_STATE_NAME = "End";
        /// <summary>
        /// A reward count of 150 displays as "+150".
        /// </summary>
        private const string CURRENCY_FORMAT = "+{0}";
        private const string GOLD_TITLE_KEY = "FishBowlReward_GoldTitle";
        private const string SHELL_TITLE_KEY = "FishBowlReward_ShellTitle";
        private const string TICKET_KEY = "Ticket";

        /// <summary>
        /// Indexed by the numeric FishBowlRewardType value, so each currency type that is shown
        /// needs a sprite at its own index. Tournament tickets use the TUTORIAL_FISH_1 slot
        /// instead.
        /// </summary>
        public Sprite[] GemAndCoinIcons;

        public Animator animator;
        public Button CloseButton;

        public FishBowlImageView FishBowlImage;
        public TextMeshProUGUI RemainText;

        public GameObject GemAndCoinRewardObject;
        public Image GemAndCoinIcon;
        public Text GemAndCoinTitleText;
        public TextMeshProUGUI GemAndCoinAmountText;

        public Image TutorialFinger;
        public Text FingerText;

        public Image ItemRarityImage;
        public GameObject ItemRewardObject;
        public TextMeshProUGUI ItemAmountText;
        public Image ItemIcon;
        public Image ItemTicket;
        public Text ItemNameText;
        public Text ItemRarityText;
        public Text ItemDesc;
        public GridLayoutGroup ItemGrid;
        public GachaEffectedFishView GachaEffectedFishViewPrefab;

        protected FishBowlRewardData[] rewards;
        protected FishBowlRewardData currentReward;
        /// <summary>
        /// Index of the reward being shown, or of the next one to show. ShowReward increments it
        /// only after it finishes, so UpdateReward and the sound logic still see the current
        /// reward.
        /// </summary>
        protected int currentRewardIndex;

        /// <summary>
        /// Set while a start, reveal or close animation runs; OnCloseClicked and End ignore clicks
        /// while it is true.
        /// </summary>
        protected bool isAnimationPlaying;
        /// <summary>
        /// Keeps the UpdateFinger loop running; End clears it so the loop exits.
        /// </summary>
        protected bool isFingerUpdating;

        /// <summary>
        /// Stops NextReward from starting a second ShowReward while one is still running.
        /// </summary>
        protected bool isShowingReward = false;

        protected FishBowlRarity fishBowlRarity;

        public event Action OnRequestClose;
        public event Action<LobbyTutorialAction> OnRequestLobbyTutorial;

        /// <summary>
        /// Pool of fish views under ItemGrid. It only grows; views the current reward does not need
        /// are hidden rather than destroyed. It is created in Awake, so Awake must run before any
        /// item reward is shown.
        /// </summary>
        protected List<GachaEffectedFishView> gachaEffectedFishList;

        /// <summary>
        /// Resets the index and animation flag, so a reused popup starts again from the first
        /// reward. SetAsLastSibling moves the popup to the end of its parent's children, so it
        /// draws over its sibling UI.
        /// </summary>
        public void DisplayRewards(FishBowlRewardData[] rewards, FishBowlRarity rarity)
        {
            Debug.Log("==== DisplayRewards ====");
            transform.SetAsLastSibling();
            this.rewards = rewards;
            this.currentRewardIndex = 0;
            this.isAnimationPlaying = false;
            this.fishBowlRarity = rarity;
            SetFishBowlRarity(rarity);
            StartCoroutine(StartAnimation());
        }

        void Awake()
        {
            this.CloseButton.onClick.AddListener(OnCloseClicked);
            this.TutorialFinger.gameObject.SetActive(false);
            this.FingerText.gameObject.SetActive(false);
            this.FingerText.text = LanguageManager.Instance.GetTextValue("Tap_To_Continue");
            this.gachaEffectedFishList = new List<GachaEffectedFishView>();
        }

        /// <summary>
        /// Example with 3 rewards: reward 0 appears after the start animation and the index becomes
        /// 1. Two clicks show rewards 1 and 2, which brings the index to 3. The next click calls
        /// End.
        /// </summary>
        void OnCloseClicked()
        {
            if (currentRewardIndex < rewards.Length)
            {
                if (!this.isAnimationPlaying)
                {
                    NextReward();
                }
            }
            else
            {
                End();
            }
        }

        /// <summary>
        /// The bowl image gets the rarity art now but stays hidden until StartAnimation activates
        /// and spawns it.
        /// </summary>
        protected void SetFishBowlRarity(FishBowlRarity rarity)
        {
            this.FishBowlImage.UpdateImage(rarity);
            this.FishBowlImage.gameObject.SetActive(false);
        }

        protected void NextReward()
        {
            if (!this.isShowingReward)
            {
                UpdateReward();
                StartCoroutine(ShowReward());
            }
        }

        /// <summary>
        /// The remaining count leaves out the reward being shown. With 3 rewards at index 0, the
        /// text shows 2; at index 2 it shows 0. The description is shown only for items that are
        /// not tickets.
        /// </summary>
        protected void UpdateReward()
        {
            this.currentReward = rewards[currentRewardIndex];

            SetRewardType();
            SetRemainReward(rewards.Length - currentRewardIndex - 1);
            ItemDesc.gameObject.SetActive(currentReward.IsItem && !currentReward.IsTicket);
            if (currentReward.IsItem)
            {
                UpdateItemReward(currentReward);
            }
            else
            {
                UpdateGemAndCoinsReward(currentReward);
            }
        }

        /// <summary>
        /// The two panels are toggled independently from the IsCurrency and IsItem flags of the
        /// current reward.
        /// </summary>
        protected void SetRewardType()
        {
            this.GemAndCoinRewardObject.SetActive(currentReward.IsCurrency);
            this.ItemRewardObject.SetActive(currentReward.IsItem);
        }

        protected void SetRemainReward(int count)
        {
            RemainText.text = count.ToString();
        }

        /// <summary>
        /// Clearing isFingerUpdating lets the tutorial finger loop hide the finger after its
        /// current cycle.
        /// </summary>
        protected void End()
        {
            if (!this.isAnimationPlaying)
            {
                this.isFingerUpdating = false;
                StartCoroutine(CloseAnimation());
            }
        }

        #region Gem and Coins

        protected void UpdateGemAndCoinsReward(FishBowlRewardData data)
        {
            SetGemAndCoinIcon(data.Type);
            SetGemAndCoinTitle(data.Type);
            SetGemAndCoinValues();
        }

        protected void SetGemAndCoinIcon(FishBowlRewardType type)
        {
            // Tournament tickets borrow the sprite at TUTORIAL_FISH_1's index; every other type
            // uses its own enum value as the array index.
            int index = (int)type == (int)FishBowlRewardType.TOURNAMENT_TICKET ? (int)FishBowlRewardType.TUTORIAL_FISH_1 : (int)type;
            this.GemAndCoinIcon.sprite = GemAndCoinIcons[index];
        }

        /// <summary>
        /// Types other than gold, premium currency and tournament ticket leave the previous title
        /// text unchanged.
        /// </summary>
        protected void SetGemAndCoinTitle(FishBowlRewardType type)
        {
            switch (type)
            {
                case FishBowlRewardType.GOLD:
                    this.GemAndCoinTitleText.text = LanguageManager.Instance.GetTextValue(GOLD_TITLE_KEY);
                    break;
                case FishBowlRewardType.PREMIUM_CURRENCY:
                    this.GemAndCoinTitleText.text = LanguageManager.Instance.GetTextValue(SHELL_TITLE_KEY);
                    break;
                case FishBowlRewardType.TOURNAMENT_TICKET:
                    this.GemAndCoinTitleText.text = LanguageManager.Instance.GetTextValue(TICKET_KEY);
                    break;
            }
        }

        protected void SetGemAndCoinValues()
        {
            int amount = this.currentReward.Count;
            this.GemAndCoinAmountText.text = string.Format(CURRENCY_FORMAT, amount);
        }

        #endregion

        #region Item Reward

        protected void UpdateItemReward(FishBowlRewardData data)
        {
            UpdateEffectedFishGrid(data.AffectedFishEvolutions, data.Count, data.ItemId);
            UpdateItemInfo(data);
        }

        /// <summary>
        /// Returns a pooled view, or creates one under ItemGrid when i is past the end of the list.
        /// UpdateEffectedFishGrid asks for indices in order from 0, so a newly created view always
        /// lands at index i.
        /// </summary>
        protected GachaEffectedFishView GetGachaEffectedFishView(int i)
        {
            if (i < gachaEffectedFishList.Count) return gachaEffectedFishList[i];
            else
            {
                GachaEffectedFishView gachaView = GameObjectUtil.InstantiatePrefabInChildren<GachaEffectedFishView>(ItemGrid.gameObject, GachaEffectedFishViewPrefab);
                gachaEffectedFishList.Add(gachaView);
                return gachaView;
            }
        }

        protected void UpdateItemInfo(FishBowlRewardData data)
        {
            this.ItemTicket.gameObject.SetActive(data.IsTicket);
            this.ItemIcon.gameObject.SetActive(!data.IsTicket);
            this.ItemIcon.sprite = GetItemIconSprite(data.ItemId);
            this.ItemAmountText.text = string.Format("x{0}", data.Count);
            this.ItemNameText.text = data.ItemId.ToItemNameStr();
            this.ItemRarityText.text = data.rarity.ToString();
            this.ItemRarityImage.sprite = Singleton<ResourcesService>.Instance.GetItemBGSprite(data.rarity);
        }

        protected Sprite GetItemIconSprite(int itemId)
        {
            return Singleton<ResourcesService>.Instance.GetShopItemIcon(ProductType.ITEM, itemId);
        }

        /// <summary>
        /// Loops over the larger of the pool size and the evolution count, so extra views are
        /// hidden and missing ones are created. With a pool of 4 and 2 infos, views 0–1 are updated
        /// and 2–3 hidden. With a pool of 1 and 3 infos, two views are created.
        /// </summary>
        protected void UpdateEffectedFishGrid(SM_FISH_EVOLUTION_INFO[] evolutionInfos, int rewardCount, int itemId)
        {
            int maxCount = Mathf.Max(gachaEffectedFishList.Count, evolutionInfos.Length);
            for (int i = 0; i < maxCount; ++i)
            {
                bool isActive = i < evolutionInfos.Length;
                GachaEffectedFishView view = GetGachaEffectedFishView(i);
                view.gameObject.SetActive(isActive);
                if (isActive)
                {
                    view.UpdateEffectedFish(evolutionInfos[i], rewardCount, itemId);                    
                }
            }
        }

        /// <summary>
        /// Any rarity not listed here logs a warning and falls back to the EatFood sound.
        /// </summary>
        protected Sound GetSoundByRarity(Rarity rarity)
        {
            switch (rarity)
            {
                case Rarity.COMMON:
                    return Sound.Common;
                case Rarity.UNCOMMON:
                    return Sound.Uncommon;
                case Rarity.RARE:
                    return Sound.Rare;
                case Rarity.EPIC:
                    return Sound.Epic;
                case Rarity.LEGENDARY:
                    return Sound.Legendary;
                default:
                    Debug.LogWarningFormat("== GetSoundByRarity(), unsupported rarity : {0} ==", rarity);
                    return Sound.EatFood;
            }
        }

        /// <summary>
        /// Each visible view that needs it runs a 0.25 s progress bar, which a tap can cut short,
        /// and is then snapped to its end state. The method then waits frame by frame until no view
        /// in the pool still reports a pop animation.
        /// </summary>
        private IEnumerator UpdateItemExp()
        {
            foreach (var view in gachaEffectedFishList)
            {
                if (view.gameObject.activeInHierarchy && view.IsAnimationNeeded)
                {
                    view.StartProgressBarAnimation(0.25f);
                    yield return StartCoroutine(WaitForSecondsOrTap(0.25f));
                    view.SkipAnimation();
                }
            }
            while (gachaEffectedFishList.Any(item => item.HasPopAnimation))
            {
                yield return null;
            }
        }
        #endregion

        #region Coroutine

        /// <summary>
        /// Clicks are ignored while isAnimationPlaying is set. The wait uses the length that layer
        /// 0 reports right after Play, and the first reward is then shown with no click.
        /// </summary>
        IEnumerator StartAnimation()
        {
            MonoSingleton<AudioService>.Instance.PlaySound(Sound.UnlockFishBowl_1);
            this.isAnimationPlaying = true;
            this.FishBowlImage.gameObject.SetActive(true);
            this.FishBowlImage.Spawn(true);
            this.animator.Play(START_ANIMATION_STATE_NAME);
            yield return new WaitForSeconds(this.animator.GetCurrentAnimatorStateInfo(0).length);
            this.isAnimationPlaying = false;
            NextReward();
        }

        /// <summary>
        /// Counts accumulated deltaTime, so 0.25 s at 60 fps is about 15 frames. The primary mouse
        /// button or a tap ends it early. The button is read only after a yield, so a press in the
        /// frame the wait starts does not end it.
        /// </summary>
        IEnumerator WaitForSecondsOrTap(float sec)
        {
            yield return null; //! wait 1 frame for process remain event
            var timer = 0.0f;
            var isMouseDown = false;
            while (timer < sec && !isMouseDown)
            {
                timer += Time.deltaTime;
                yield return null;
                isMouseDown = Input.GetMouseButtonDown(0);
            }
            yield return null;//! wait 1 frame for process remain event
        }

        IEnumerator ShowReward()
        {
            // The first reward skips the pop, because StartAnimation has just spawned the bowl.
            if (currentRewardIndex > 0)
            {
                MonoSingleton<AudioService>.Instance.PlaySound(Sound.UnlockFishBowl_3);
                FishBowlImage.Pop();
            }
            this.isShowingReward = true;
            this.isAnimationPlaying = true;
            // Passing normalized time 0 restarts the reveal state even when the animator is
            // already in it, which happens from the second reward on.
            this.animator.Play(SHOW_REWARD_STATE_NAME, 0, 0f);
            yield return new WaitForSeconds(this.animator.GetCurrentAnimatorStateInfo(0).length);
            if (currentReward.IsItem)
            {
                Sound soundType = GetSoundByRarity(currentReward.rarity);

                // Sounds whose enum value is zero or below are not played.
                if (soundType > 0)
                {
                    MonoSingleton<AudioService>.Instance.PlaySound(soundType);
                }
            }
            yield return StartCoroutine(WaitForSecondsOrTap(0.25f));

            if (currentReward.IsItem)
            {
                yield return StartCoroutine(UpdateItemExp());
                yield return StartCoroutine(WaitForSecondsOrTap(0.25f));

                // Only the first pooled view is checked for a tutorial fish. It must be active,
                // and its tutorial state must not be ERROR.
                if (gachaEffectedFishList.Count > 0 && gachaEffectedFishList[0].IsTutorialFish && gachaEffectedFishList[0].gameObject.activeSelf &&
                    gachaEffectedFishList[0].TutorialState != LobbyTutorialState.ERROR)
                {
                    if (OnRequestLobbyTutorial != null)
                    {
                        OnRequestLobbyTutorial(gachaEffectedFishList[0].GetLobbyTutorialAction(gachaEffectedFishList[0].TutorialState));
                    }
                    yield return null; //!wait handle in FishBowlController
                }
            }

            // The tutorial finger loop is started once; isFingerUpdating stops later reveals from
            // starting a second loop.
            if (fishBowlRarity == FishBowlRarity.TUTORIAL && !isFingerUpdating)
            {
                StartCoroutine(UpdateFinger());
            }

            // Clearing the flags and moving the index on is what lets the next click show another
            // reward or close the popup.
            this.isShowingReward = false;
            this.isAnimationPlaying = false;
            this.currentRewardIndex++;
        }

        /// <summary>
        /// A tap can cut the close animation short; OnRequestClose is raised only after the wait,
        /// whether it ran out or was tapped away.
        /// </summary>
        IEnumerator CloseAnimation()
        {
            this.isAnimationPlaying = true;
            this.FishBowlImage.Despawn();
            this.animator.Play(CLOSE_ANIMATION_STATE_NAME);
            yield return StartCoroutine(WaitForSecondsOrTap(this.animator.GetCurrentAnimatorStateInfo(0).length));
            this.isAnimationPlaying = false;
            if (OnRequestClose != null)
            {
                OnRequestClose();
            }
        }

        /// <summary>
        /// Vector3.back * 25 is (0, 0, -25), so the finger tilts 25 degrees for 0.25 s, then rests
        /// upright for 0.5 s. The flag is checked once per 0.75 s cycle, so the finger can stay
        /// visible for up to that long after End.
        /// </summary>
        IEnumerator UpdateFinger()
        {
            this.TutorialFinger.gameObject.SetActive(true);
            this.FingerText.gameObject.SetActive(true);
            this.isFingerUpdating = true;

            while (this.isFingerUpdating)
            {
                this.TutorialFinger.transform.localEulerAngles = Vector3.back * 25;
                yield return new WaitForSeconds(0.25f);
                this.TutorialFinger.transform.localEulerAngles = Vector3.zero;
                yield return new WaitForSeconds(0.5f);
            }

            this.TutorialFinger.gameObject.SetActive(false);
            this.FingerText.gameObject.SetActive(false);
        }
        #endregion
    }
}
