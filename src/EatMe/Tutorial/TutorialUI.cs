/*
 * Owns the tutorial's screen overlay: a dimming mask, header and description texts, a skip button
 * that opens a confirmation, an end popup, a progress bar, a speech bubble and a game-over view
 * built from a prefab. Awake creates the bubble and game-over view and then hides every part, so
 * tutorial steps reveal only the pieces they need through the Enable and Set methods. Other code
 * reaches the game-over view only through this class, which forwards results, reward data and the
 * claim and continue callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using EatMe.Tutorial;
using EatMe.Scripts.Util;
using EatMe.GameOver;
using System;
using System.Collections.Generic;
using EatMe.UI.Bubble;
using SmartLocalization;

namespace EatMe.Tutorial
{
    public class TutorialUI : MonoSingleton<TutorialUI>
    {
        public Image blackMask;

        public Text header;
        public Text description;

        public Transform tutorialParent;
        public Transform swimmingFishBubblePosition;

        public Button skipBtn;
        public Text skipText;
        public TutorialSkipController skipController;
        public TutorialEndPopupController tutorialEndPopup;

        public GameOverView gameOverViewPrefab;
        public TutorialChooseControlUI chooseControlUI;

        public GameObject TextsGameObject;

        public GameObject progressBar;
        public Image progressBarAmount;

        GameOverView gameOverView;

        /// <summary>
        /// Cached from the mask in Awake so that changing only alpha later keeps the mask's
        /// designed RGB tint.
        /// </summary>
        Color blackColor;

        [HideInInspector]
        public BubbleMsgController bubble;

        protected override void Awake()
        {
            base.Awake();

            bubble = new BubbleMsgController();
            bubble.SetParent(transform);
            bubble.SetFishAndButtonVisible(false);

            gameOverView = GameObjectUtil.InstantiatePrefabInChildren<GameOverView>(gameObject, gameOverViewPrefab);
            gameOverView.ShareButton.gameObject.SetActive(false);

            // Must be read before SetBlackMaskTransparent(0) below, which writes this colour back
            // with alpha 0.
            blackColor = blackMask.color;

            SetBlackMaskTransparent(0);
            // Both texts are cleared so the shared text container and the description object end
            // up hidden.
            SetHeader(string.Empty);
            SetDescription(string.Empty);
            EnableTutorialEndPopup(false);
            EnableSkipButton(false);
            EnableGameOverView(false);
            EnableTutorialProgressBar(false);

            skipBtn.onClick.AddListener(SkipTutorial);
            skipText.text = LanguageManager.Instance.GetTextValue("Skip");

            bubble.Show(false);
        }

        public void EnableTutorialEndPopup(bool flag)
        {
            tutorialEndPopup.gameObject.SetActive(flag);
        }

        public void EnableSkipButton(bool flag)
        {
            skipBtn.gameObject.SetActive(flag);
        }

        public void ShowBubbleForChooseControl()
        {
            bubble.Show(true);
            bubble.SetPointingTransform(chooseControlUI.bubblePosition);
        }

        public void ShowBubbleInSwimmingPosition()
        {
            bubble.Show(true);
            // Clearing the pointing target first keeps the bubble at the fixed swimming position
            // instead of following the choose-control marker.
            bubble.SetPointingTransform(null);
            bubble.SetLocalPosition(swimmingFishBubblePosition.localPosition);
        }

        /// <summary>
        /// Alpha 0 also deactivates the mask object, so a fully transparent mask no longer sits in
        /// the hierarchy; any value above 0, for example 0.6, shows it at that opacity.
        /// </summary>
        public void SetBlackMaskTransparent(float a)
        {
            blackColor.a = a;
            blackMask.color = blackColor;

            blackMask.gameObject.SetActive(a > 0);
        }

        public void SetHeader(string text)
        {
            header.text = text;
            // The container stays visible while either text is non-empty, so clearing the header
            // alone does not hide a description still shown.
            TextsGameObject.SetActive(!string.IsNullOrEmpty(header.text) || !string.IsNullOrEmpty(description.text));
        }

        public void SetDescription(string text)
        {
            description.text = text;
            TextsGameObject.SetActive(!string.IsNullOrEmpty(header.text) || !string.IsNullOrEmpty(description.text));
            // Only the description object toggles on its own; the header object stays active and
            // relies on the container.
            description.gameObject.SetActive(!string.IsNullOrEmpty(description.text));
        }

        public GameObject AddTutorialUI(GameObject prefab)
        {
            // SetParent keeps world position by default, so the prefab's local position, scale and
            // rotation are copied afterwards to place the copy under tutorialParent as it is laid
            // out in the prefab.
            var go = Instantiate(prefab);
            go.transform.SetParent(tutorialParent);
            go.transform.localPosition = prefab.transform.localPosition;
            go.transform.localScale = prefab.transform.localScale;
            go.transform.localEulerAngles = prefab.transform.localEulerAngles;
            return go;
        }

        private void SkipTutorial()
        {
            skipController.ShowConfirmPopup();
        }

        public void EnableGameOverView(bool flag)
        {
            gameOverView.ShowGameOver(flag);
        }

        public void GenerateGameOverResult(List<PlayerResultStats> results)
        {
            gameOverView.GenerateResults(results);
            // Reward data is reset to COMMON rarity with 0 coins every time results are generated,
            // until UpdateGameOverViewRewardData supplies other values.
            gameOverView.UpdateRewardData(Calleza.Enums.FishBowlRarity.COMMON, 0);
        }

        /// <summary>
        /// Removes the callback from both events that RegisterCliamRewardClickedCallback
        /// subscribed, so a caller must pass the same delegate instance it registered.
        /// </summary>
        public void UnregisterCliamRewardClickedCallback(Action callback)
        {
            gameOverView.OnClaimRewardClickedEvent -= callback;
            gameOverView.OnRequestContinueWithoutReward -= callback;
        }

        public void RegisterCliamRewardClickedCallback(Action callback)
        {
            // The same callback is subscribed to both events, so claiming a reward and continuing
            // without one lead the tutorial on by the same path.
            gameOverView.OnClaimRewardClickedEvent += callback;
            gameOverView.OnRequestContinueWithoutReward += callback;
        }

        public void UpdateGameOverViewRewardData(Calleza.Enums.FishBowlRarity? rarity, short coins)
        {
            gameOverView.UpdateRewardData(rarity, coins);
        }

        public void EnableTutorialProgressBar(bool flag)
        {
            progressBar.SetActive(flag);
        }

        public void UpdateTutorialProgressBar(float ratio)
        {
            // The ratio is written directly as the image fill, so values are expected in 0 to 1,
            // for example 0.5 for half done.
            progressBarAmount.fillAmount = ratio;
        }
    }
}
