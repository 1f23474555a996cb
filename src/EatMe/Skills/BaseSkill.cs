using UnityEngine;
using System.Collections;
using EatMe.Character;
using EatMe.UI.Game;
using BranoVex.Util;


namespace EatMe.Skills
{
	public class BaseSkill : MonoBehaviour
	{
		private Coroutine _coroutine;
		protected BaseSkill _component;
		private float skillSelfEffectTime;

		public BaseSkill()
		{
		}

		#region Properties

		/// /// <summary>
		/// Gets the cooldown timer for the Skill.
		/// </summary>
		/// <value>The cooldown timer.</value>
		public float CooldownTimer
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the type of the skill.
		/// </summary>
		/// <value>The type of the skill.</value>
		public virtual SkillType SkillType
		{
			get;
			protected set;
		}

		/// <summary>
		/// Gets a value indicating whether this instance is skill active.
		/// </summary>
		/// <value><c>true</c> if this instance is skill active; otherwise, <c>false</c>.</value>
		public bool IsSkillActive
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the fish controller.
		/// </summary>
		/// <value>The fish controller.</value>
		public EatMe.Character.CharacterController FishController
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the caster controller.
		/// </summary>
		/// <value>The caster controller.</value>
		public EatMe.Character.CharacterController CasterController
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is my player activated skill.
		/// </summary>
		public virtual bool IsMyPlayerActivatedSkill
		{
			get;
			protected set;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Resets this instance.
		/// </summary>
		public virtual void Reset()
		{
			if (_coroutine != null)
			{
				StopCoroutine(_coroutine);
				_coroutine = null;
			}
		}

		/// <summary>
		/// Sets the skill data.
		/// </summary>
		/// <param name="fishController">Fish controller.</param>
		/// <param name="cooldownTimer">Cooldown timer.</param>
		public void SetSkillData(EatMe.Character.CharacterController fishController,bool isMyPlayerCaster, float cooldownTimer, float effectTimeInSec = 0)
		{
			FishController = gameObject.GetComponent<EatMe.Character.CharacterController>();
			CasterController = fishController;
			CooldownTimer = cooldownTimer;
			IsMyPlayerActivatedSkill = isMyPlayerCaster;
			if(!IsSkillActive)
			{
				this.skillSelfEffectTime = effectTimeInSec;
			}
		}

		/// <summary>
		/// Activates the skill.
		/// </summary>
		public virtual void ActivateSkill<T>() where T : BaseSkill
		{
			IsSkillActive = true;
			Reset();
			_component = gameObject.GetComponent<T>();
			if (_component == null)
			{
				_component = gameObject.AddComponent<T>();
			}
            _component.enabled = true;
			PlaySkillEffectOnActivation();
		}

		/// <summary>
		/// Deactivates the skill.
		/// </summary>
		public virtual void DeactivateSkill<T>() where T : BaseSkill
		{
			IsSkillActive = false;
			if (FishController.IsMyPlayer && IsMyPlayerActivatedSkill)
			{
				RemoveSkillEffectActivatedByMyfish();
			}
			else
			{
				RemoveSkillEffectActivatedByOtherFish();
			}

			if (_component != null)
			{
				_component.enabled = false;
			}
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Plaies the skill effect on activation.
		/// </summary>
		protected virtual void PlaySkillEffectOnActivation()
		{
			/* My Fish is controller of this class, and the skill is activated by my laser gun */
			if(FishController.IsMyPlayer && IsMyPlayerActivatedSkill)
			{
				StartSkillButtonCooldown();
				PlaySkillEffectActivatedByMyFish();
			}
			else
			{
			    if (CasterController != null && FishController.OwnerId == CasterController.OwnerId)
			    {
			        PlaySkillEffectActivatedByMyFish();
                }
                else
                {
                    PlaySkillEffectActivatedByOtherFish();
                }
			}
		}

		/// <summary>
		/// Starts the skill button cooldown.
		/// </summary>
		protected virtual void StartSkillButtonCooldown()
		{
			if (IsSkillActive)
			{
				Singleton<GameController>.Instance.StatusSkillButton(false, CooldownTimer, skillSelfEffectTime);
				_coroutine = StartCoroutine(EnableSkillAfterCooldown(CooldownTimer,skillSelfEffectTime));
			}
		}

		/// <summary>
		/// Plaies the skill effect activated by my fish.
		/// </summary>
		protected virtual void PlaySkillEffectActivatedByMyFish()
		{

		}

		/// <summary>
		/// Removeses the skill effect activated by myfish.
		/// </summary>
		protected virtual void RemoveSkillEffectActivatedByMyfish()
		{

		}

		/// <summary>
		/// Plaies the skill effect activated by other fish.
		/// </summary>
		protected virtual void PlaySkillEffectActivatedByOtherFish()
		{

		}

		/// <summary>
		/// Removeses the skill effect activated by other fish.
		/// </summary>
		protected virtual void RemoveSkillEffectActivatedByOtherFish()
		{

		}
		#endregion

		#region Private Methods

		private IEnumerator EnableSkillAfterCooldown(float cooldownDuration, float delay)
		{
			yield return new WaitForSeconds(cooldownDuration + delay);
			Singleton<GameController>.Instance.StatusSkillButton(true, 0, 0);
			_coroutine = null;
		}

		#endregion
	}
}
