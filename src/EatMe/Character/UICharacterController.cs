/*
 * Drives one Spine character in the UI. One SkeletonGraphic per evolution, and only the graphic
 * for the chosen evolution is active. All animation, skin and color calls act on that active
 * graphic, so SetEvolution must run first to choose it.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.Character
{
    public class UICharacterController : MonoBehaviour
    {
        private const string EAT_ANIMATION = "Omnom_Small";
        private const string IDLE_ANIMATION = "Idle";
        private const string EVOLVE_ANIMATION = "Evolve";
        private const string MERGE_ANIMATION = "Merge";

        public SkeletonGraphic[] SkeletonGraphics;

        private sbyte activeEvolution;
        private int activeSkinId;
        /// <summary>
        /// Indexes SkeletonGraphics by evolution, so the evolution must be a valid array index.
        /// </summary>
        private SkeletonGraphic activeGraphic{ get { return SkeletonGraphics[activeEvolution]; } }

        // Use this for initialization
        private void Start()
        {
            // Reapplies whatever evolution and skin were stored before Start; before any
            // SetEvolution call, that is evolution 0 with skin 0.
            SetEvolution(activeEvolution, activeSkinId);
        }

        public void SetEvolution(sbyte evolution, int skinId = -1, bool isEvolve = false)
        {
            activeEvolution = evolution;
            activeSkinId = skinId;
            for (int i = 0; i < SkeletonGraphics.Length; ++i)
            {
                var curSkeletonGraphic = SkeletonGraphics[i];
                curSkeletonGraphic.gameObject.SetActive(i == evolution);
            }
            // A skinId of -1 leaves the current skin as it is.
            if(skinId != -1) SetSkinId(skinId);
            if (isEvolve) PlayMergeAnimation();
            else PlayIdleAnimation ();
        }

        public void PlayMergeAnimation()
        {
            activeGraphic.AnimationState.SetAnimation(0, MERGE_ANIMATION, false);
            // Idle is queued on track 0 behind the one-shot merge, so the character goes back to
            // looping idle afterwards.
            activeGraphic.AnimationState.AddAnimation(0, IDLE_ANIMATION, true, 0);
        }

        public void PlayEvoAnimation()
        {
            // Unlike merge and eat, no idle animation is queued after this one.
            activeGraphic.AnimationState.SetAnimation(0, EVOLVE_ANIMATION, false);
        }

        public void PlayIdleAnimation()
        {
            activeGraphic.AnimationState.SetAnimation(0, IDLE_ANIMATION, true);
        }

        public void PlayEatAnimation()
        {
            activeGraphic.AnimationState.SetAnimation(0, EAT_ANIMATION, false);
            activeGraphic.AnimationState.AddAnimation(0, IDLE_ANIMATION, true, 0);
        }

        public void SetSkinId(int skindId)
        {
            // The Spine skin is looked up by the id's decimal text, e.g. 3 becomes skin "3";
            // UpdateMesh then rebuilds the mesh with it.
            activeGraphic.Skeleton.SetSkin(skindId.ToString());
            activeGraphic.UpdateMesh();
        }

        public void SetColor(Color color)
        {
            activeGraphic.color = color;
            activeGraphic.UpdateMesh();
        }
    }
}
