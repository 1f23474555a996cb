/*
 * Drives a Spine skeleton's animation through a Unity Animator whose controller is an override of
 * SpineAnimationController, and manages the skeleton's skin, tint and renderer visibility. Setup
 * runs once, from Start or from Initialize, whichever comes first. Initialize then clears bool
 * parameters and triggers, applies visibility and skin, and starts idle when the character is
 * visible. Several reactions, such as eat, swim, merge and hit, are skipped while layer 0 is in a
 * state tagged "Skill"; the ability triggers bypass that check. Skins are named by the decimal
 * string of a signed byte id and are reapplied whenever the animator enters a state carrying
 * ResetSkeletonBehaviour.
 */
using System.Collections;
using Spine;
using Spine.Unity;
using Calleza.Packets;
using System;
using UnityEngine;


namespace EatMe.Character
{
	public class CharacterAnimationController : MonoBehaviour
	{

        /// <summary>
        /// State tag checked on layer 0 by IsInActiveSkillState.
        /// </summary>
        private const string SKILL_TAG = "Skill";
        private const string HIT_TRIGGER = "Hit";
		public const string EAT_FISH_TRIGGER = "EatFish";
		private const string EAT_SMALL_FISH_TRIGGER = "EatSmallFish";
		private const string EVOLVE_TRIGGER = "Evolve";
		private const string MERGE_TRIGGER = "Merge";
		private const string SPLIT_TRIGGER = "Split";
		private const string ABILITY_INTRO_TRIGGER = "Intro_Ability";
		private const string ABILITY_TRIGGER = "Ability";
		private const string ABILITY_OUTRO_TRIGGER = "Outro_Ability";
		private const string SWIM_SPEED_PARAM = "SwimSpeed";
		private const string ELECTROCUTED_PARAM = "IsElectrocuted";
		private const string SWIM_STATE_NAME = "Swim";

		public RuntimeAnimatorController SpineAnimationController;
		private Animator animator;
		/// <summary>
		/// Each clip replaces the clip with the same name in SpineAnimationController, so names
		/// must match exactly.
		/// </summary>
		public AnimationClip[] Animations;

		private bool initialized;
        private SkeletonAnimator skeletonAnimator;
        private ResetSkeletonBehaviour resetSkeletonBehaviour;
        private Renderer meshRenderer;



        /// <summary>
        /// Name of the skin last applied, reapplied by OnResetSkeletonStateEnter.
        /// </summary>
        string activeSkin;


        private void Awake()
		{
            skeletonAnimator = GetComponent<SkeletonAnimator>();
            meshRenderer = GetComponent<Renderer>();

        }

        private void Start()
        {
            OneTimeInit();
        }

        private void OneTimeInit()
		{
			// The flag lets both Start and Initialize call this, whichever runs first, without
			// building a second override controller or subscribing twice.
			if ( !initialized )
			{
				animator = GetComponent<Animator>();
				animator.cullingMode = AnimatorCullingMode.CullCompletely;
				// Each instance gets its own override controller, so per-instance clip overrides
				// do not touch the shared SpineAnimationController.
				var animationOverrideController = new AnimatorOverrideController { runtimeAnimatorController = SpineAnimationController };
				foreach ( var animationClip in Animations )
					animationOverrideController[animationClip.name] = animationClip;
				animator.runtimeAnimatorController = animationOverrideController;
                resetSkeletonBehaviour = animator.GetBehaviour<ResetSkeletonBehaviour>();
                resetSkeletonBehaviour.OnStateEnterEvent += OnResetSkeletonStateEnter;
                initialized = true;
			} 
		}

        /// <summary>
        /// Does nothing until the skeleton is valid. It then sets the skin, resets the bones to the
        /// setup pose so poses left by the previous animation are cleared, and recomputes world
        /// transforms.
        /// </summary>
        void OnResetSkeletonStateEnter()
		{
            if (skeletonAnimator.valid)
			{
                skeletonAnimator.skeleton.SetSkin( activeSkin );
				skeletonAnimator.skeleton.SetToSetupPose();
				skeletonAnimator.skeleton.UpdateWorldTransform();
			} 
		}

        internal void Initialize( bool visibile, sbyte skinId)
        {
            OneTimeInit();

            // Stops pending skin and evolve callbacks from an earlier use of this object.
            StopAllCoroutines();

            // Bools are set false and triggers reset; float and int parameters keep their values.
            foreach ( AnimatorControllerParameter param in animator.parameters )
			{
				switch ( param.type )
				{
					case AnimatorControllerParameterType.Bool:
						animator.SetBool( param.name, false );
						break;
					case AnimatorControllerParameterType.Trigger:
						animator.ResetTrigger( param.name );
						break;
				}
			}

            SetActive(visibile);

            SetSkinId(skinId);

            if ( visibile )
            {
				PlayIdleAnimation();
			}
        }

        public void PlayEatAnimation()
		{
			if ( !IsInActiveSkillState() )
				animator.SetTrigger( EAT_FISH_TRIGGER );
		}

		public void PlaySmallEatAnimation()
		{
			// Also requires layer 0 to be in the Swim state, so small bites never interrupt other
			// animations.
			if ( animator.GetCurrentAnimatorStateInfo( 0 ).IsName( SWIM_STATE_NAME ) && !IsInActiveSkillState() )
				animator.SetTrigger( EAT_SMALL_FISH_TRIGGER );
		}

		private bool IsInActiveSkillState()
        {
			return animator.GetCurrentAnimatorStateInfo( 0 ).IsTag( SKILL_TAG );
        }

		public void PlaySwimmingAnimation()
		{
            if (!IsInActiveSkillState())
                animator.SetFloat(SWIM_SPEED_PARAM, 1f);

		}
		
		public void PlayMergeAnimation()
		{
            if (!IsInActiveSkillState())
                animator.SetTrigger(MERGE_TRIGGER);
        }

        public void PlaySplitAnimation()
		{
            if (!IsInActiveSkillState())
            {
            }
		}
		
		/// <summary>
		/// Intro, main and outro ability triggers are set without the skill-state check.
		/// </summary>
		public void ActivateSkill()
		{
            animator.SetTrigger(ABILITY_INTRO_TRIGGER);
		}

		public void DeactivateActiveSkillAnimation()
		{
            animator.SetTrigger(ABILITY_OUTRO_TRIGGER);
        }

		public void PlaySkillAnimation()
		{
			animator.SetTrigger( ABILITY_TRIGGER );
		}

		public void PlayDeathAnimation()
		{
            // Deactivating the object also stops its running coroutines, including pending skin
            // and evolve callbacks.
            gameObject.SetActive(false);
        }

		public void PlayElectricEffect( bool active)
		{
			animator.SetBool (ELECTROCUTED_PARAM, active); 
		}
			
		public void PlayDamageFlashEffect()
		{
			if ( !IsInActiveSkillState() )
				animator.SetTrigger( HIT_TRIGGER );
        }

		public void PlayIdleAnimation()
		{
			animator.Play( SWIM_STATE_NAME );
			animator.SetFloat( SWIM_SPEED_PARAM, 0f );
		}

		public void PlayEvolveAnimation(Action action)
		{
			animator.SetTrigger( EVOLVE_TRIGGER );
			// The length comes from the state current when the trigger is set. The callback fires
			// at 66% of it: a 1.5 second state calls it after 0.99 seconds.
			StartCoroutine( CallOnEvolveFinished( animator.GetCurrentAnimatorStateInfo( 0 ).length, action ) );
		}
		
		private IEnumerator CallOnEvolveFinished( float secondsUntilComplete, Action action )
		{
			yield return new WaitForSeconds( secondsUntilComplete * 0.66f );
			action();
        }



        public void SetSkinId(sbyte skinId)
        {
            // While active, the skin is applied once the skeleton is valid, with the active check
            // repeated in case the object was disabled meanwhile. Otherwise, the name is stored as
            // initialSkinName for when the skeleton is built. Id 3 becomes skin "3".
            if (isActiveAndEnabled)
            {
                StartCoroutine(GetSkeletonAnimator(((sa) =>
                {
                    if (isActiveAndEnabled)
                    {
                        sa.Skeleton.SetSkin(skinId.ToString());
                        activeSkin = skinId.ToString();
                    }
                })));
            }
            else
            {
                activeSkin = skeletonAnimator.initialSkinName = skinId.ToString();
            }
        }


        IEnumerator GetSkeletonAnimator(Action<SkeletonAnimator> callback)
        {
            // A valid skeleton gets the callback immediately; otherwise the coroutine waits one
            // frame per check until it becomes valid.
            if (skeletonAnimator.valid)
            {
                callback(skeletonAnimator);
            }
            else
            {
                while (!skeletonAnimator.valid)
                {
                    yield return 0;
                }
                callback(skeletonAnimator);
            }
        }

        public void SetActive( bool active)
        {
            // Only the renderer is toggled; the object, animator and coroutines keep running.
            meshRenderer.enabled = active;
        }

        public void SetColor(Color color)
        {
            // Tints the whole skeleton with the given color.
            skeletonAnimator.Skeleton.SetColor(color);
        }
    }
}
