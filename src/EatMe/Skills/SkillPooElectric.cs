/*
 * Declares the electric poo bomb skill as player-activated and offers parameterless activate and
 * deactivate calls that pass this type to the shared generic versions.
 */
using Calleza.Enums;
using Calleza.Packets;
using BranoVex.Network.Packets;
using BranoVex.Util;
using UnityEngine;
using EatMe.Character;

namespace EatMe.Skills
{
    public class SkillPooElectric : BaseSkill
    {
        public override SkillType SkillType { get { return SkillType.POO_ELECTRIC_BOMB; } }

        public override bool IsMyPlayerActivatedSkill { get { return true; } }

        public void ActivateSkill()
        {
            ActivateSkill<SkillPooElectric>();
        }

        public void DeactivateSkill()
        {
            DeactivateSkill<SkillPooElectric>();
        }
    }
}
