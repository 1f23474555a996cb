/*
 * Drives the evolution progress display for the current fish from its food count. A fish set with
 * more than two evolutions uses a left half bar (0 to the first evolution cost) and a right half
 * bar (first cost to the last evolution's cost); other fish sets use a single full bar.
 * SetFishData loads the costs, resets the bars and sets the icons once per game start.
 * UpdateProgressBar then advances the evolution index when the cost is met and the next evolution
 * is unlocked. OnFishUpdate pushes the food count into whichever bar matches that index.
 */
using UnityEngine;
using BranoVex.Util;
using BranoVex.Util.TaskManager;
using SmartLocalization;
using EatMe.FishCollection;

namespace EatMe.UI{
    public class EvolutionProgressBarView : AEvolutionProgressBarView, IEvolutionProgressBarView
    {
        public override bool IsActive 
        {
            get {
                return gameObject.activeSelf;
            }
        }

        private bool HasThreeEvolution
        {
            get { return currentFishSet.TotalEvolutions > 2; }
        }

        private int lastEvolutionIndex
        {
            get { return currentFishSet.TotalEvolutions - 1; }
        }


        public EvolutionProgressBarSubView LeftHalfBar;
        public EvolutionProgressBarSubView RighHalfBar;

        public EvolutionProgressBarSubView FullBar;

        public EvolutionBarIconView LeftIcon;
        public EvolutionBarIconView CenterIcon;
        public EvolutionBarIconView RightIcon;

        private FishSet currentFishSet;
        private EvolutionBarIconView[] icons;
        private int firstEvolutionFoodCost;
        private int nextEvolutionFoodCost;
        private int currentFoodCount;
        private int currentEvolutionIndex;

        private bool initedOnGameStart;

        protected override void Awake()
        {
            base.Awake();
            icons = new EvolutionBarIconView[]
            {
                LeftIcon,
                CenterIcon,
                RightIcon,
            };
        }

        /// <summary>
        /// Ignored after the first call until ResetProgressBar clears the flag; ResetProgressBar
        /// also runs inside this method, so the flag is set only at the end.
        /// </summary>
        public override void SetFishData(FishSet fishSet) {
            if (initedOnGameStart)
            {
                return;
            }

            currentFishSet = fishSet;
            // The first cost comes from evolution 1 and the other from the last evolution; with
            // exactly two evolutions, both read evolution 1.
            firstEvolutionFoodCost = currentFishSet.GetEvolutionInfo(1).data.evolutionFoodCost;
            nextEvolutionFoodCost = currentFishSet.GetEvolutionInfo(lastEvolutionIndex).data.evolutionFoodCost;
            ResetProgressBar();
            UpdateIconAndBarVisible();
            UpdateFishAndLockIcons();
            OnFishUpdate();
            initedOnGameStart = true;
        }

        public override void ResetProgressBar() {
            currentFoodCount = 0;
            currentEvolutionIndex = 0;
            InitProgressBars();
            initedOnGameStart = false;
        }

        public override void SetActive(bool flag){
            gameObject.SetActive(flag);
        }

        public override void UpdateProgressBar(int foodCount)
        {
            // Repeated counts are ignored, so an unchanged value never restarts a tween.
            if (foodCount != currentFoodCount)
            {
                currentFoodCount = foodCount;

                // Advances at most one step per call, e.g. first cost 10, count 12 and evolution 1
                // unlocked move the index from 0 to 1; if the next evolution is locked, the index
                // stays and the segment shows its locked overlay instead.
                if (currentFoodCount >= GetEvolutionFoodCost(currentEvolutionIndex) && IsEvolutionUnlocked(currentEvolutionIndex + 1))
                {
                    NextEvolution();
                    // Completed segments are pinned at full, with current equal to max.
                    UpdateProgressBar(LeftHalfBar, firstEvolutionFoodCost, firstEvolutionFoodCost, 0);
                    UpdateProgressBar(FullBar, firstEvolutionFoodCost, firstEvolutionFoodCost, 0);
                    if (currentEvolutionIndex == lastEvolutionIndex)
                    {
                        FullBar.UpdatePrgressBarToMaxEvoluted();
                        RighHalfBar.UpdatePrgressBarToMaxEvoluted();
                        // At the last evolution the right half is filled from the first cost to
                        // the last cost, and both bars switch to the max-evolution text.
                        UpdateProgressBar(RighHalfBar, nextEvolutionFoodCost, nextEvolutionFoodCost, firstEvolutionFoodCost);
                    }
                }

                OnFishUpdate();
            }
        }

        private void NextEvolution()
        {
            // Clamped so the index never passes the last evolution.
            currentEvolutionIndex = Mathf.Min(currentEvolutionIndex + 1, lastEvolutionIndex);
        }

        private void OnFishUpdate()
        {
            // Only the bar for the current segment receives the live count; e.g. first cost 10,
            // last cost 30 and count 20 at index 1 give the right half (20-10)/(30-10) = 0.5.
            if (HasThreeEvolution)
            {
                if (currentEvolutionIndex == 0)
                {
                    UpdateProgressBar(LeftHalfBar, currentFoodCount, firstEvolutionFoodCost);
                }

                else if (currentEvolutionIndex == 1)
                {
                    UpdateProgressBar(RighHalfBar, currentFoodCount, nextEvolutionFoodCost, firstEvolutionFoodCost);
                }
            }
            else
            {
                if (currentEvolutionIndex == 0)
                {
                    UpdateProgressBar(FullBar, currentFoodCount, nextEvolutionFoodCost);
                }
            }
        }

        protected void UpdateIconAndBarVisible()
        {
            LeftHalfBar.gameObject.SetActive(HasThreeEvolution);
            RighHalfBar.gameObject.SetActive(HasThreeEvolution);
            CenterIcon.gameObject.SetActive(HasThreeEvolution);

            FullBar.gameObject.SetActive(!HasThreeEvolution);
        }

        protected void UpdateFishAndLockIcons()
        {
            for (int i = 0; i < icons.Length; ++i)
            {
                // Icon slots past the fish set's evolutions repeat the last one; with two
                // evolutions the right icon shows evolution 1 and the centre icon is hidden.
                var iconIndex = i < currentFishSet.TotalEvolutions ? i : lastEvolutionIndex;
                icons[i].SetIcon(currentFishSet.FishType, iconIndex, IsEvolutionUnlocked(iconIndex));
            }
        }

        protected void UpdateProgressBar(EvolutionProgressBarSubView progressBar, int curr, int max, int basic = 0)
        {
            progressBar.UpdateProgressBarRatio(curr, max, basic);
        }

        protected void InitProgressBars()
        {
            LeftHalfBar.Init(currentFoodCount, firstEvolutionFoodCost, 0, IsEvolutionUnlocked(1));
            FullBar.Init(currentFoodCount, firstEvolutionFoodCost, 0, IsEvolutionUnlocked(1));
            // The right half's lower bound is the first cost, so lower counts leave it with no
            // text until the left half completes.
            RighHalfBar.Init(currentFoodCount, nextEvolutionFoodCost, firstEvolutionFoodCost, IsEvolutionUnlocked(2));
        }

        protected bool IsEvolutionUnlocked(int i)
        {
            // Out-of-range indices and a missing fish set count as locked, which stops advancement
            // past the last evolution.
            if (currentFishSet != null && i < currentFishSet.TotalEvolutions) {
                return currentFishSet.GetEvolutionInfo(i).fishState == Calleza.Enums.FishEvolutionState.UNLOCKED;
            }

            return false;
        }

        protected int GetEvolutionFoodCost(int evolution){
            // Index 0 uses the first cost; every later index uses the last evolution's cost.
            return evolution == 0 ? firstEvolutionFoodCost : nextEvolutionFoodCost;
        }
    }
}
