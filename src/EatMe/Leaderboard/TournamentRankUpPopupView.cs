/*
 * Shows a rank-up popup. The diamond animation spawns with the skin for the starting tier, and
 * then stars drop in one after another. Each step chains to the next through completion callbacks
 * on Spine track entries, while coroutines handle the timed waits. On a tier change, the old
 * tier's stars fill up to five, the spawn replays for the new tier with no stars, and the new
 * stars then drop. Clicking the background raises the close event.
 */
using System;
using System.Collections;
using System.Linq;
using EatMe.GameData;
using BranoVex.Util;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace EatMe.Leaderboard
{
    public class TournamentRankUpPopupView : MonoBehaviour, ITournamentRankUpPopupView
    {
        public event Action OnRequestCloseEvent;

        public SkeletonGraphic AnimatedView;
        public TierMapping[] MappedTiersSkins;
        public Button Background;
        public SkeletonGraphic[] StarAnimatedViews;
        public Text RankedText;
        public float TextEnableDelay;
        public float DelayBetweenStarDrops;

        #region Animations
        private const string DIAMOND_SPAWN = "Diamond_Spawn";
        private const string STAR_ENTER = "Star_Enter";
        private const string STAR_EMPTY = "Star_Empty_Static";
        private const string STAR_FILLED = "Star_Static";
        #endregion

        private void Start()
        {

        }

        public void Show(TournamentTier startTier, TournamentTier endTier, int startStars, int endStars)
        {
            //Show anything not already present
            StartCoroutine(PlaySpawnAnimation(startTier, startStars, () =>
            {
                // PlaySpawnAnimation hides the rank text. This callback shows it again once the
                // diamond spawn completes.
                RankedText.gameObject.SetActive(true);
                
                if (startTier == endTier)
                {
                    //Animate holding the gem on the same tier between stars
                    AnimateStars(startStars, endStars);
                }
                else
                {
                    //If we are at a higher tier, first animate the remaining holding stars on old tier and spawn the new tier and animate the new stars in
                    AnimateStars(startStars, 5, () =>
                    {
                        // This runs only when the last old-tier star finishes entering, because
                        // AnimateStars attaches onComplete to the final star alone.
                        StartCoroutine(PlaySpawnAnimation(endTier, 0, () =>
                        {
                            RankedText.gameObject.SetActive(true);

                            // With zero end stars, nothing drops, so the empty stars set by
                            // SetupStars stay as they are.
                            if (endStars != 0)
                                AnimateStars(0, endStars);
                        }));
                    });
                }
            }));
        }

        
        private IEnumerator PlaySpawnAnimation(TournamentTier tier, int stars, Action onComplete)
        {
            // Waits until the SkeletonGraphic is initialised before its Skeleton or AnimationState
            // is touched.
            while (!AnimatedView.IsValid)
                yield return null;

            RankedText.gameObject.SetActive(false);
            RankedText.text = string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("Rank_Text"), tier);
            UnityEngine.Debug.Log("Tier: " + tier.ToString());
            // Every tier passed in needs an entry in MappedTiersSkins, or First throws
            // InvalidOperationException.
            AnimatedView.Skeleton.SetSkin(MappedTiersSkins.First(t => t.Tier == tier).Mapping);
            // onComplete fires when the one-shot spawn track completes, not when this coroutine
            // ends.
            AnimatedView.AnimationState.SetAnimation(0, DIAMOND_SPAWN, false).Complete += delegate { onComplete(); };
            // Star setup runs alongside the spawn animation rather than after it.
            StartCoroutine(SetupStars(stars));
        }

        private IEnumerator SetupStars(int stars)
        {
            //Setup stars off until told otherwise
            foreach (var star in StarAnimatedViews)
                star.Hide(true);

            // Stars stay hidden for TextEnableDelay. With stars = 2 and five views, indices 0 and
            // 1 then show filled and 2 to 4 show empty.
            yield return new WaitForSeconds(TextEnableDelay);
            for (var index = 0; index < StarAnimatedViews.Length; index++)
            {
                var star = StarAnimatedViews[index];
                star.Hide(false);
                star.AnimationState.SetAnimation(0, index < stars ? STAR_FILLED : STAR_EMPTY, false);
            }
        }

        private void AnimateStars(int startStars, int endStars, Action onComplete = null)
        {
            // When endStars is below startStars, stars are filled through the last star view.
            if (endStars < startStars)
                endStars = StarAnimatedViews.Length;

            //Prep stars to animate
            int delayCount = 0;
            // With startStars 2, endStars 5 and a delay of 0.3, stars 2, 3 and 4 enter at 0.3, 0.6
            // and 0.9 seconds, and only star 4 carries onComplete. When the two counts are equal,
            // the loop does nothing and onComplete never runs.
            for (int i = startStars, end = endStars - 1; i <= end; i++)
                StartCoroutine(AnimateStarIn(i, DelayBetweenStarDrops * ++delayCount, i == end ? onComplete : null));
        }

        private IEnumerator AnimateStarIn(int index, float delay, Action onComplete = null)
        {
            yield return new WaitForSeconds(delay);
            var track = StarAnimatedViews[index].AnimationState.SetAnimation(0, STAR_ENTER, false);
            if (onComplete != null)
                track.Complete += delegate { onComplete(); };
        }

        #region Unity Hooks
        private void Awake()
        {
            // Registered in Awake, so the listener is added once, before any Show.
            Background.onClick.AddListener(() =>
            {
                OnRequestCloseEvent();
            });
        }
        #endregion

        /// <summary>
        /// Serializable so that tier-to-skin pairs can be set in the inspector. Mapping holds the
        /// Spine skin name.
        /// </summary>
        [Serializable]
        public class TierMapping
        {
            public string Mapping;
            public TournamentTier Tier;
        }
    }
}
