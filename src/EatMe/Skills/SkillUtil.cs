/*
 * Converts between the server's skill and abnormal-state enums and the client's skill type, and
 * holds string prefab keys for fish overlay effects. Each of the 18 server skill types handled
 * maps to a client type that maps back to the same server value, though several names differ
 * between the two sides. Abnormal states map only toward the client, and some states collapse into
 * one skill. An unknown value logs an error and falls back to a default instead of throwing.
 */
using Calleza.Enums;
using UnityEngine;
using BranoVex.Util;
using EatMe.Scripts.Util;
using Debug = BranoVex.Util.Debug;

namespace EatMe.Skills
{
	public static class SkillUtil
	{
		/// <summary>
		/// String keys passed to the skill service to look up prefabs; SOLAR_FLARED_FISH names the
		/// overlay placed on a fish hit by a solar flare.
		/// </summary>
		public static string CONFUSED_FISH = "ConfusedFish";
		public static string DANCING_FISH = "DancingFish";
		public static string SOLAR_FLARED_FISH = "SolarFlaredFish";


		/// <summary>
		/// Several pairs are renamed across the boundary, such as ELECTRIC_BOMB to
		/// POO_ELECTRIC_BOMB, HERE_IM to PULL_HOOK, FOOD_TIME to FOOD_SPAWNER and SHRINK_DOWN to
		/// SHRINK. An unlisted server type gives NONE after an error log.
		/// </summary>
		public static SkillType ServerToClientSkillType(this Calleza.Enums.SkillType type)
		{
			switch (type) 
			{
				case Calleza.Enums.SkillType.POO:
					return SkillType.POO;
				case Calleza.Enums.SkillType.CONFUSION:
					return SkillType.CONFUSION;
				case Calleza.Enums.SkillType.ELECTRIC_BOMB:
					return SkillType.POO_ELECTRIC_BOMB;
				case Calleza.Enums.SkillType.POO_EXPLOSION:
					return SkillType.POO_EXPLOSION_BOMB;
				case Calleza.Enums.SkillType.INVISIBLE:
					return SkillType.INVISIBLE;
				case Calleza.Enums.SkillType.SHELL:
					return SkillType.SHELL;
				case Calleza.Enums.SkillType.HERE_IM:
					return SkillType.PULL_HOOK;
				case Calleza.Enums.SkillType.FOOD_TIME:
					return SkillType.FOOD_SPAWNER;
				case Calleza.Enums.SkillType.LIVING_SHADOW:
					return SkillType.LIVING_SHADOW;
				case Calleza.Enums.SkillType.SPEED_UP:
					return SkillType.SPEED_UP;
				case Calleza.Enums.SkillType.BLOW_UP:
					return SkillType.BLOW_UP;
				case Calleza.Enums.SkillType.DANCE_PARTY:
					return SkillType.DANCE_PARTY;
			
				case Calleza.Enums.SkillType.SOLAR_FLARE:
					return SkillType.SOLAR_FLARE;
				case Calleza.Enums.SkillType.SUICIDE_ATTACK:
					return SkillType.SUICIDE_ATTACK;
				case Calleza.Enums.SkillType.TELEPORTATION:
					return SkillType.TELEPORTATION;
				case Calleza.Enums.SkillType.SHRINK_DOWN:
					return SkillType.SHRINK;
				case Calleza.Enums.SkillType.AREA_DMG:
					return SkillType.AREA_DAMAGE;
				case Calleza.Enums.SkillType.SMOKE:
					return SkillType.SMOKE;
				default:
					Debug.LogErrorFormat ("Skill type from server: {0} not supported", type);
					return SkillType.NONE;
			}
		}



		/// <summary>
		/// Many to one: INVISIBLE_EAT_ALL becomes INVISIBLE, both SHELL variants become SHELL, STUN
		/// becomes DANCE_PARTY and TELEPORTING becomes TELEPORTATION. Other states give NONE with
		/// an error log.
		/// </summary>
		public static SkillType AbnormalStateToSkill(this Calleza.Enums.AbnormalStateType type)
		{
			switch (type) 
			{
				case Calleza.Enums.AbnormalStateType.CONFUSION:
					return SkillType.CONFUSION;
				case Calleza.Enums.AbnormalStateType.INVISIBLE:
					return SkillType.INVISIBLE;
				case Calleza.Enums.AbnormalStateType.INVISIBLE_EAT_ALL:
					return SkillType.INVISIBLE;
				case Calleza.Enums.AbnormalStateType.SHELL:
					return SkillType.SHELL;
				case Calleza.Enums.AbnormalStateType.SHELL_EAT_ALL:
					return SkillType.SHELL;
				case Calleza.Enums.AbnormalStateType.SHELL_EAT_FOOD:
					return SkillType.SHELL;
				case Calleza.Enums.AbnormalStateType.SPEED_UP:
					return SkillType.SPEED_UP;
				case Calleza.Enums.AbnormalStateType.TELEPORTING:
					return SkillType.TELEPORTATION;
				case Calleza.Enums.AbnormalStateType.STUN:
					return SkillType.DANCE_PARTY;
				case Calleza.Enums.AbnormalStateType.BLOW_UP:
					return SkillType.BLOW_UP;
				case Calleza.Enums.AbnormalStateType.SOLAR_FLARE:
					return SkillType.SOLAR_FLARE;
				case Calleza.Enums.AbnormalStateType.SHRINK_DOWN:
					return SkillType.SHRINK;
				default:
					Debug.LogErrorFormat ("Abnormal state from server: {0} not supported", type);
					return SkillType.NONE;
			}
		}

		/// <summary>
		/// Reverses ServerToClientSkillType for all 18 client types it produces.
		/// </summary>
		public static Calleza.Enums.SkillType ClientToServerSkillType(this SkillType type)
		{
			switch(type)
			{
				case SkillType.BLOW_UP:
					return Calleza.Enums.SkillType.BLOW_UP;

				case SkillType.POO:
					return Calleza.Enums.SkillType.POO;


				case SkillType.POO_ELECTRIC_BOMB:
					return Calleza.Enums.SkillType.ELECTRIC_BOMB;
				case SkillType.POO_EXPLOSION_BOMB:
					return Calleza.Enums.SkillType.POO_EXPLOSION;
				case SkillType.PULL_HOOK:
					return Calleza.Enums.SkillType.HERE_IM;
				case SkillType.CONFUSION:
					return Calleza.Enums.SkillType.CONFUSION;
				case SkillType.SHELL:
					return Calleza.Enums.SkillType.SHELL;
				case SkillType.SHRINK:
					return Calleza.Enums.SkillType.SHRINK_DOWN;
				case SkillType.SOLAR_FLARE:
					return Calleza.Enums.SkillType.SOLAR_FLARE;
				case SkillType.SPEED_UP:
					return Calleza.Enums.SkillType.SPEED_UP;
				case SkillType.SUICIDE_ATTACK:
					return Calleza.Enums.SkillType.SUICIDE_ATTACK;
				case SkillType.TELEPORTATION:
					return Calleza.Enums.SkillType.TELEPORTATION;
				case SkillType.AREA_DAMAGE:
					return Calleza.Enums.SkillType.AREA_DMG;

				case SkillType.DANCE_PARTY:
					return Calleza.Enums.SkillType.DANCE_PARTY;
				case SkillType.FOOD_SPAWNER:
					return Calleza.Enums.SkillType.FOOD_TIME;
				case SkillType.INVISIBLE:
					return Calleza.Enums.SkillType.INVISIBLE;
				case SkillType.LIVING_SHADOW:
					return Calleza.Enums.SkillType.LIVING_SHADOW;
				case SkillType.SMOKE:
					return Calleza.Enums.SkillType.SMOKE;

				default:
					Debug.LogErrorFormat ("Client skill: {0} not supported", type);
					// An unsupported client type, NONE included, returns POO after the error log,
					// so the result alone looks the same as a real POO skill.
					return Calleza.Enums.SkillType.POO;
			}
		}
	}
}
