using UnityEngine;
using System;
using BranoVex.Util;
using EatMe.Scripts.Util;
namespace EatMe.Skills
{
	/// <summary>
	/// Skill that is always cast by my player, since IsMyPlayerActivatedSkill is fixed to true.
	/// </summary>
	public class SkillPooExplosion: BaseSkill
	{
		public override SkillType SkillType { get { return SkillType.POO_EXPLOSION_BOMB; } }

		/// <summary>
		/// Determines whether my player can active skill 
		/// There are two type skill cast Range Skill 
		/// eg Electric poo, there is no need to know the target of player, fish controller fields are enough
		/// </summary>
		/// <value><c>true</c> if this instance is my player activated skill; otherwise, <c>false</c>.</value>
		public override bool IsMyPlayerActivatedSkill { get { return true; } }

		/// <summary>
		/// Entry point without type parameters. It passes this concrete type as T to the base
		/// activation.
		/// </summary>
		public void ActivateSkill()
		{
			this.ActivateSkill<SkillPooExplosion>();
		}

		public void DeactivateSkill()
		{
			this.DeactivateSkill<SkillPooExplosion>();
		}
	}
}
