/*
 * Shows one fish as a UI card: icon, rarity background, level text, experience bar, used and
 * selected markers, and a sub-button. Callers set the card's state with SetHasCollectedState or
 * SetHasNotCollectedState. Both pass through shared helpers that read the stored fishSet to choose
 * gray or white tints and which labels show. Clicks raise OnRequestSelectFish or OnRequestUseFish
 * for the owner to handle. UpdateLevelBar sets canLevelUp, and the selection and used-state
 * changes reuse it. Awake must run before either state setter, because it caches the child images
 * they tint.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Calleza.Enums;
using EatMe.Character;
using BranoVex.Util;
using SmartLocalization;

namespace EatMe.FishCollection {
    public class FishCardView : MonoBehaviour, IFishCardView, IView
    {
        /// <summary>
        /// Index 0 is the normal bar and index 1 is the bar for when a level-up is possible, so at
        /// least two sprites are required.
        /// </summary>
        public Sprite[] ExpBarSprite;

        public Image RarityBackground;
        public GameObject FishParent;

        public Image levelUpBackground;
        public Text levelText;
        
        public Image expBar;
        public TMPro.TextMeshProUGUI expText;
        
        public Image levelUpIcon;
        public Image levelupExpLight;

        public Button button;
        
        public Image SubBtnBackground;
        public Button SubBtn;
        public TMPro.TextMeshProUGUI SubBtnText;
        public Text UseText;
              
        public Image usedIcon;
        public Image newIcon;
        public Image SelectedFrame;
        
        public bool isFishDetailsCard;

        public Text redText;
        public Text upgradeText;

        public FishIcon fishIcon;
        public Animator LevelupArrowAnimator;
        public Animator ExpBarLightAnimator;

        public event Action OnRequestSelectFish;
        public event Action OnRequestUseFish;

        protected FishType fishType;
        /// <summary>
        /// Stays null until SetHasCollectedState runs. SetFishIcon, SetFishRarity and SetFishLevel
        /// treat null as not owned, but SetFishCardSelected treats null like owned.
        /// </summary>
        protected FishSet fishSet;
        /// <summary>
        /// GetComponentsInChildren without includeInactive returns only the Images that are active
        /// when Awake runs. Children enabled later are never tinted.
        /// </summary>
        protected List<Image> images;
        /// <summary>
        /// Only UpdateLevelBar assigns this. The other helpers reuse its last value, so
        /// SetHasCollectedState keeps whatever an earlier bar update left.
        /// </summary>
        protected bool canLevelUp;
        /// <summary>
        /// Holds the iTween component created on selection, so deselecting can destroy it and stop
        /// the scale animation.
        /// </summary>
        protected iTween scaleTo;
        /// <summary>
        /// Comes from hasEnoughCoins and is pushed to both animators as "showAnimation".
        /// </summary>
        protected bool showLevelupAnimation;
        
        public int FishId
        {
            get { return (int)fishType; }
        }

        void Awake ()
        {
            button.onClick.AddListener(OnFishCardClicked);
            SubBtn.onClick.AddListener(UseBtnClicked);

            if(UseText != null)
            {
                UseText.text = LanguageManager.Instance.GetTextValue("Use");
            }

            if(SubBtnText != null)
            {
                SubBtnText.text = LanguageManager.Instance.GetTextValue("Use");
            }
            
            if(redText != null)
            {
                redText.text = LanguageManager.Instance.GetTextValue("FishCard_UnlockFishByOpenFishBowl");
            }

            if(upgradeText != null)
            {
                upgradeText.text = LanguageManager.Instance.GetTextValue("FishCard_Upgrade");
            }
            
            images = base.GetComponentsInChildren<Image>().ToList();
            
            fishIcon.PlayAnimation(false);
        }

        void OnEnable()
        {
            // The animators skip SetBool while uninitialized, so the flag is applied again when
            // the card becomes active.
            UpdateLevelupAnimation();
        }

        void OnFishCardClicked()
        {
            if (OnRequestSelectFish != null)
                OnRequestSelectFish();

            // The event fires first. The highlight is applied only once a collected state has
            // supplied a fishSet.
            if (fishSet != null)
                SetFishCardSelected(true);
        }

        void UseBtnClicked()
        {
            // On list cards the card is deselected first, which hides the sub-button and resets
            // the scale before the owner reacts.
            if (!isFishDetailsCard)
            {
             	SetUnselected();
            }

            if (OnRequestUseFish != null)
                OnRequestUseFish();
        }

        public void SetHasNotCollectedState(byte fishId)
        {
            fishType = (FishType)fishId;
            SetFishIcon(fishType, 0, 0);
            
            // Uses any fishSet already stored, for example the one set just before
            // SetHasCollectedState delegates here. A card that never had one keeps its current
            // background.
            if (fishSet != null)
                SetFishRarity(fishSet.Rarity);
            
            SetFishLevel(0);

            // Targets of zero give an empty bar, canLevelUp false, the locked label and sprite 0.
            UpdateLevelBar(0, 0);
            SetFishUsed(false);

            SetFishCardSelected(false);
            ShowRedText(true);

            // All cached images are grayed together. SetHasCollectedState sets them back to white.
            images.ForEach(img => img.color = Color.gray);
        }

        public void SetHasCollectedState(FishSet fishSet, bool hasEnoughCoins, bool showUsed = true)
        {
            this.fishSet = fishSet;
            this.showLevelupAnimation = hasEnoughCoins;
            
            if (fishSet.OwnsFish)
            {
                fishType = (FishType)fishSet.FishId;
                // Only the details card shows the active skin. List cards use skin 0.
                SetFishIcon(fishType, 0, isFishDetailsCard ? fishSet.ActiveSkinId : (sbyte)0);
                SetFishRarity(fishSet.Rarity);
                SetFishLevel(fishSet.Level);
                
                SetFishCardSelected(false);
                ShowRedText(false);

                images.ForEach(img => img.color = Color.white);

                // When showUsed is false, the used icon and frame keep their previous state.
                if(showUsed)
                {
                	SetFishUsed(fishSet.Selected);	
                }
            }
            else
            {
                // fishSet is already stored, so the helpers see OwnsFish false and apply the gray
                // icon and half-alpha level text.
                SetHasNotCollectedState((byte)fishSet.FishId);
            }
        }

        public void SetAsChildToGrid(RectTransform grid)
        {
            // SetParent keeps world scale by default, so the local scale is reset to stop the
            // grid's scale from distorting the card.
            transform.SetParent(grid.transform);
            transform.localScale = Vector3.one;
        }

        public void SetUpgradeStats(bool upgradeAvail, bool hasEnoughCoins)
        {
            SubBtn.gameObject.SetActive(upgradeAvail);

            if(UseText != null)
            {
                UseText.gameObject.SetActive(!upgradeAvail);
            }
            
            if(upgradeAvail)
            {
                // Red text signals the upgrade cost can't be met.
                SubBtnText.color = hasEnoughCoins ? Color.white : Color.red;
                levelUpBackground.gameObject.SetActive(false);
            }
        }

        public void SetUnselected()
        {
            SetFishCardSelected(false);
        }

        public void DisableButton()
        {
            // Besides blocking clicks, this makes deselection skip the scale reset in
            // SetFishCardSelected.
            button.enabled = false;
        }

        protected void SetFishIcon(FishType fish, sbyte evolutionId, sbyte skinId)
        {
            this.fishIcon.SetFish(fish, evolutionId, skinId);
            this.fishIcon.SetColor((fishSet != null && fishSet.OwnsFish) ? Color.white : Color.gray);
        }

        protected void SetFishRarity(Rarity rarity)
        {
            FishCardResource cardResource = ResourcesService.Instance.GetFishCardResource(rarity);
            this.RarityBackground.sprite = cardResource.Background;

            Color temp_color;

            // The level text takes the rarity's color, and unowned fish get it at alpha 0.5.
            Color color = cardResource.TextColor;
            levelText.color = color;
            temp_color = color;

            if (fishSet == null || !fishSet.OwnsFish)
            {
                temp_color.a = 0.5f;
                levelText.color = temp_color;
            }
        }

        protected void SetFishLevel(sbyte level)
        {
            if (fishSet != null && fishSet.OwnsFish)
            {
                // An owned fish at level 0 hides the level text.
                levelText.gameObject.SetActive(level > 0);
                this.levelText.text = string.Format("Level {0}", level);
            }
            else if (isFishDetailsCard)
            {
                // This branch changes the text only, not its active state.
                levelText.text = LanguageManager.Instance.GetTextValue("FishCard_Locked");
            }
            else
            {
                levelText.gameObject.SetActive(false);
            }
        }

        protected void UpdateLevelBar(short currentCards, short targetCards)
        {
            // For example, 3/5 gives fill 0.6 and no level-up. 7/5 gives 1.4, which is clamped to
            // 1, with canLevelUp true and sprite 1. A target of 0 gives fill 0 and the locked
            // label.
            float fill = targetCards > 0 ? ((float)currentCards / targetCards) : 0f;
            canLevelUp = (targetCards > 0) && (currentCards >= targetCards);
            
            this.expBar.fillAmount = Mathf.Clamp01(fill);

            if (isFishDetailsCard)
            {
                levelUpBackground.gameObject.SetActive(targetCards > 0);
            }

            if (targetCards > 0)
            {
                this.expText.text = string.Format("{0}/{1}", currentCards, targetCards);
            }
            else
            {
                this.expText.text = LanguageManager.Instance.GetTextValue("FishCard_Locked");
            }
            
            ShowLevelupIcon(canLevelUp);
            
            this.expBar.sprite = canLevelUp ? this.ExpBarSprite[1] : this.ExpBarSprite[0];
        }

        protected void SetFishCardSelected(bool isSelected)
        {
            // While the used icon is showing, selection changes nothing at all, neither the button
            // nor the scale.
            if (!usedIcon.isActiveAndEnabled)
            {
                if (fishSet == null || fishSet.OwnsFish)
                {
                    SubBtn.gameObject.SetActive(isSelected);
                    // The level-up icon is hidden while selected, because the sub-button takes its
                    // place.
                    ShowLevelupIcon(canLevelUp && !isSelected);
                }

                if (isSelected)
                {
                    transform.localScale = Vector3.one * 0.9f;
                    // Snaps to 0.9 and then eases out to 1.1 over 0.25 seconds with an overshoot.
                    scaleTo = iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one * 1.1f, "easetype", iTween.EaseType.easeOutBack, "time", 0.25f));
                }
                else if (button.enabled)
                {
                    transform.localScale = Vector3.one;
                    
                    if (scaleTo != null)
                    {
                        GameObject.DestroyImmediate(scaleTo);
                        scaleTo = null;
                    }
                }
            }
        }

        protected void UpdateLevelupAnimation()
        {
            // SetBool is only called on initialized animators. OnEnable applies the flag again
            // later.
            if (LevelupArrowAnimator != null && LevelupArrowAnimator.isInitialized)
            {
                LevelupArrowAnimator.SetBool("showAnimation", showLevelupAnimation);
            }
            if (ExpBarLightAnimator != null && ExpBarLightAnimator.isInitialized)
            {
                ExpBarLightAnimator.SetBool("showAnimation", showLevelupAnimation);
            }
        }

        protected void ShowLevelupIcon(bool flag)
        {
            levelUpIcon.enabled = flag;
            UpdateLevelupAnimation();
            // The exp-bar light is optional and follows the same flag as the icon.
            if (levelupExpLight != null)
            levelupExpLight.enabled = flag;
        }

        protected void SetFishUsed(bool isUsed)
        {
            // If either reference is unassigned, nothing happens, including the level-up icon
            // refresh.
            if (SelectedFrame != null && usedIcon != null)
            {
                usedIcon.gameObject.SetActive(isUsed);
                SelectedFrame.gameObject.SetActive(isUsed);
                ShowLevelupIcon(canLevelUp);
            }
        }

        protected void ShowRedText(bool flag)
        {
            if (redText != null)
            {
                // The red unlock hint appears only on the details card.
                redText.gameObject.SetActive(flag && isFishDetailsCard);
            }
        }
    }
}
