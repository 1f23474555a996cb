/*
 * Shows a circular evolution progress bar and the next-evolution icon for the player's fish during
 * a round. SetFishData runs once per round: it caches the first evolution's food cost and the last
 * evolution's cost, then builds the bar. ResetProgressBar clears its guard so it can run again.
 * UpdateProgressBar then takes food counts, advances currentEvolutionIndex at most one step per
 * changed count, and refreshes bar and icon. Until fish data is set, unlock checks treat only
 * evolution 0 as unlocked.
 */
using UnityEngine;
using BranoVex.Util;
using EatMe.FishCollection;
using Debug = UnityEngine.Debug;

namespace EatMe.UI{

    public class EvolutionCircleProgressBarView : AEvolutionProgressBarView, IEvolutionProgressBarView
    {
        public override bool IsActive 
        {
            get {
                return gameObject.activeSelf;
            }
        }

        public EvolutionProgressBarSubView FullBar;
        public EvolutionBarIconView LeftIcon;

        private FishSet currentFishSet;
        private int lastEvolutionIndex
        {
            // Needs currentFishSet set; with 3 evolutions this is 2.
            get { return currentFishSet.TotalEvolutions - 1; }
        }

        private int firstEvolutionFoodCost;
        private int nextEvolutionFoodCost;
        private int currentFoodCount;
        private int currentEvolutionIndex;

        private bool initedOnGameStart;

        public override void SetActive(bool flag){
            gameObject.SetActive(flag);
        }

        public override void SetFishData(FishSet fishSet) {
            // Once set, calls are ignored until ResetProgressBar clears initedOnGameStart.
            if (!initedOnGameStart && fishSet != null)
            {
                currentFishSet = fishSet;
                firstEvolutionFoodCost = currentFishSet.GetEvolutionInfo(1).data.evolutionFoodCost;
                nextEvolutionFoodCost = currentFishSet.GetEvolutionInfo(lastEvolutionIndex).data.evolutionFoodCost;
                // ResetProgressBar clears the flag, so it is set again after it, and the bars are
                // rebuilt with the real unlock state of evolution 1.
                ResetProgressBar();
                initedOnGameStart = true;
                InitProgressBars();
                UpdateFishAndLockIcons(currentEvolutionIndex);
                OnFishUpdate();
                UpdateTooltipVisible();
                initedOnGameStart = true;
                Debug.LogWarning("==== SetFishData | Evolution Progress Bar");
            }
            else {
                Debug.LogWarningFormat("==== SetFishData | Failed to set fish data : initedOnGameStart:{0} | fishSet:{1}", initedOnGameStart, fishSet);
            }
        }

        public override void ResetProgressBar() {
            Debug.LogWarning("==== SetFishData | Evolution Progress Bar");
            currentFoodCount = 0;
            currentEvolutionIndex = 0;
            InitProgressBars();
            initedOnGameStart = false;
        }

        public override void UpdateProgressBar(int foodCount){
            if (initedOnGameStart)
            {
                // Repeated reports of the same total are skipped.
                if (foodCount != currentFoodCount)         
                {
                    currentFoodCount = foodCount;

                    // Advances one evolution per call, and only into an unlocked one. With costs
                    // 10 and 30 and 3 evolutions, 10 food at index 0 with evolution 1 unlocked
                    // moves to index 1, and the icon shows max(2, 1) = 2.
                    if (currentFoodCount >= GetEvolutionFoodCost(currentEvolutionIndex) && IsEvolutionUnlocked(currentEvolutionIndex + 1))
                    {
                        NextEvolution();
                        if (currentEvolutionIndex == lastEvolutionIndex)
                        {
                            FullBar.UpdatePrgressBarToMaxEvoluted();
                        }
                    }

                    UpdateFishAndLockIcons(Mathf.Max(currentEvolutionIndex + 1, FoodCountToEvolutionIndex(foodCount)));
                    OnFishUpdate();
                }
            }
            else{
                Debug.LogFormat("==== UpdateProgressBar() | Evolution Progress Bar haven't set fishSet yet !");
            }
        }

        protected void UpdateFishAndLockIcons(int evolution){
            LeftIcon.SetIcon(currentFishSet.FishType, evolution, IsEvolutionUnlocked(evolution));
        }

        protected void OnFishUpdate(){
            // The third argument is 0 before the first evolution and firstEvolutionFoodCost after
            // it.
            FullBar.UpdateProgressBarRatio(currentFoodCount, GetEvolutionFoodCost(currentEvolutionIndex), currentEvolutionIndex == 0 ? 0 : firstEvolutionFoodCost);
        }

        protected void InitProgressBars()
        {
            FullBar.Init(currentFoodCount, firstEvolutionFoodCost, 0, IsEvolutionUnlocked(1));
        }

        protected bool IsEvolutionUnlocked(int i)
        {
            if (initedOnGameStart)
            {
                // Indexes at or past TotalEvolutions fall through to the final return and give
                // false, which stops advancing past the last evolution.
                if (currentFishSet != null && i < currentFishSet.TotalEvolutions) {
                    return currentFishSet.GetEvolutionInfo(i).fishState == Calleza.Enums.FishEvolutionState.UNLOCKED;
                }
            }
            else{
                Debug.LogWarningFormat("==== IsEvolutionUnlocked() | Evolution Progress Bar haven't set fishSet yet !");
            }

            return i == 0;
        }

        protected void NextEvolution()
        {
            currentEvolutionIndex = Mathf.Min(currentEvolutionIndex + 1, lastEvolutionIndex);
        }

        protected int GetEvolutionFoodCost(int evolution){
            // Every evolution after the first uses one cost, taken from the last evolution's data.
            return evolution == 0 ? firstEvolutionFoodCost : nextEvolutionFoodCost;
        }

        protected int FoodCountToEvolutionIndex(int foodCount)
        {
            // Jumps straight to the last index once the last cost is met, checking only that
            // evolution 1 is unlocked. The step to 1 ignores unlock state.
            if (foodCount >= nextEvolutionFoodCost && IsEvolutionUnlocked(1)) {
                return lastEvolutionIndex;
            }

            if (foodCount >= firstEvolutionFoodCost)
            {
                return 1;
            }

            return 0;
        }
    }
}
