/*
 * Shows one fish as an entry in a tournament list, with an icon, a level label, a lock overlay
 * when the fish is not owned, and a cooldown clock. SetFishData fills the view and starts a
 * one-second repeating countdown. When the countdown reaches zero, the stored data is re-applied
 * and OnCooldownCompletedEvent fires. OnCentered, called from outside, glows and enlarges only the
 * matching entry. Both events pass the entry's sibling index, so reordering siblings changes the
 * index that listeners receive.
 */
using System;
using EatMe.FishCollection;
using EatMe.GameData;
using EatMe.Scripts.Util;
using EatMe.UI;
using BranoVex.Util.TaskManager;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.Tournament
{
    public class TournamentFishItemView : MonoBehaviour
    {
        public FishIcon fishIcon;
        public TextMeshProUGUI levelText;
        public AnimatedClockView clockView;
        public Button itemButton;
        public GameObject lockImage;
        public GameObject glowImage; 

        /// <summary>
        /// Not used here except to be passed back into SetFishData when a cooldown ends, so the
        /// values survive that refresh.
        /// </summary>
        public int skipCooldownCost;
        public bool hasEnoughTicketToSkipCooldown;

        /// <summary>
        /// fishId and isOwned read the FishSet stored by SetFishData, so that call must come first.
        /// </summary>
        public sbyte fishId {
            get {
                return fishSet.FishId;
            }
        }

        public bool isOwned
        {
            get { return fishSet.OwnsFish; }
        }
        private RepeatableTask countDownTask;
        /// <summary>
        /// Zero or less means not cooling, which hides the clock and starts no task.
        /// </summary>
        private int coolDownRemainInSec;
        public bool isCoolingDown
        {
            get { return coolDownRemainInSec > 0; }
        }

        public event Action<int> OnItemClickedEvent;
        public event Action<int> OnCooldownCompletedEvent;

        private FishSet fishSet;
        private TournamentTier tierType;

        /// <summary>
        /// Icon scale for the centered entry; the others shrink to 1.4, both over half a second.
        /// </summary>
        private float scale = 2.4f;

        void Awake()
        {
            itemButton.onClick.AddListener(OnItemClicked);
        }

        void OnItemClicked()
        {
            if ( OnItemClickedEvent != null )
            {
                OnItemClickedEvent(transform.GetSiblingIndex());
            }
        }

        public void OnCentered(int index)
        {
            if (index == transform.GetSiblingIndex())
            {
                OnSelected();
            }else
            {
                OnDeselected();
            }
        }

        void OnSelected()
        {
            glowImage.SetActive(true);
            
            iTween.ScaleTo(fishIcon.gameObject, iTween.Hash("scale", Vector3.one * scale, "easetype", iTween.EaseType.easeInCirc, "time", 0.5f));
        }

        void OnDeselected()
        {
            glowImage.SetActive(false);
            iTween.ScaleTo(fishIcon.gameObject, iTween.Hash("scale", Vector3.one * 1.4f, "easetype", iTween.EaseType.easeInCirc, "time", 0.5f));
        }

        public void SetFishData(FishSet fishSet, TournamentTier tierType, int skipCooldownCost, bool hasEnoughTicketToSkipCooldown)
        {
            this.fishSet = fishSet;
            this.tierType = tierType;

            fishIcon.SetFish(fishSet.FishType, 0, fishSet.ActiveSkinId);
            levelText.text = fishSet.Level.ToString();

            UpdateClock(fishSet.coolDownRemainTimeInSec);

            this.skipCooldownCost = skipCooldownCost;
            this.hasEnoughTicketToSkipCooldown = hasEnoughTicketToSkipCooldown;

            lockImage.SetActive(!fishSet.OwnsFish);
        }

        protected void UpdateClock(int timeInSec)
        {
            // Cancelling first keeps a refresh from leaving two tasks decrementing the same
            // counter.
            if ( countDownTask != null ){
                countDownTask.Cancel();
                countDownTask = null;
            }

            coolDownRemainInSec = timeInSec;
            clockView.gameObject.SetActive(isCoolingDown);

            if ( isCoolingDown )
            {
                clockView.UpdateClockTimer(coolDownRemainInSec);
                countDownTask = MonoSingleton<BranoVex.Util.TaskManager.UnityTaskManager>.Instance.AddRepetableTask(UpdateCooldownTime, 1000);
            }
        }

        protected bool UpdateCooldownTime()
        {
            // Decrements before display: from 3 the clock shows 2, 1, then 0, and the 0 tick ends
            // cooling.
            clockView.UpdateClockTimer(--coolDownRemainInSec);
            if ( !isCoolingDown ){
                // Rebuilds icon, level, lock and clock from fishSet as soon as cooling ends.
                SetFishData(fishSet, tierType, skipCooldownCost, hasEnoughTicketToSkipCooldown);

                if ( OnCooldownCompletedEvent != null )
                {
                    OnCooldownCompletedEvent(transform.GetSiblingIndex());
                }
            }
            return isCoolingDown;
        }
    }
}
