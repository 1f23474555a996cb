/*
 * Keeps a client-side catalogue of fish skills and turns skill-related server packets into timed
 * effects on characters. A fish collection packet rebuilds two lookups: skill info per fish
 * evolution id, and cooldown per client skill type. The getters answer UI and character queries
 * from these lookups. Listener methods do not act right away: they attach each cast, solar flare
 * or abnormal-state packet to the WorldService frame update for the packet's frame id. The public
 * Execute methods take the same packet types and apply them to characters, fish eggs or the game
 * controller. Skill prefabs are requested asynchronously from Resources once, during
 * initialization.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BranoVex.Util;
using EatMe.Scripts.Util;
using Calleza.Packets;
using Calleza.Enums;
using BranoVex.Network;
using BranoVex.Network.Packets;
using EatMe.Scripts.GameData;
using EatMe.Character;
using EatMe.FishEggs;
using EatMe.UI.Game;
using Debug = UnityEngine.Debug;
using CharacterController = EatMe.Character.CharacterController;

namespace EatMe.Skills 
{
	public class ServiceSkills : Singleton<ServiceSkills>
	{
		Dictionary<int, SM_SKILL_INFO> fishSkills;
		Dictionary<SkillType, int> skillCooldowns;

        /// <summary>
        /// Keys are either SkillType names from ToString() or SkillUtil string constants, so
        /// lookups must use the same spelling. Each entry's request field is filled by
        /// LoadSkillResources.
        /// </summary>
        private Dictionary<string, SkillPrefabs> prefabsToLoad = new Dictionary<string, SkillPrefabs>() {
            { SkillType.DANCE_PARTY.ToString(), new SkillPrefabs() { resourcePath = "Skills/SkillDanceParty" } },
            { SkillType.CONFUSION.ToString(), new SkillPrefabs() { resourcePath = "Skills/SkillConfusion" } },
            { SkillType.SOLAR_FLARE.ToString(), new SkillPrefabs() { resourcePath = "Skills/SkillSolarFlare" } },
            { SkillType.AREA_DAMAGE.ToString(), new SkillPrefabs() { resourcePath = "Skills/SkillAreaDamage" } },
            { SkillType.TELEPORTATION.ToString(), new SkillPrefabs() { resourcePath = "Skills/SkillTeleportation" } },
            { SkillType.SHRINK.ToString(), new SkillPrefabs() { resourcePath = "Skills/SkillShrinkDown" } },
            { SkillType.BLOW_UP.ToString(), new SkillPrefabs() { resourcePath = "Skills/SkillBlowUp" } },
            { SkillType.PULL_HOOK.ToString(), new SkillPrefabs() { resourcePath = "Skills/SkillHook" } },
            { SkillType.SPEED_UP.ToString(), new SkillPrefabs() { resourcePath = "Skills/SkillSpeedUp" } },
            { SkillType.POO.ToString(), new SkillPrefabs() { resourcePath = "Skills/SkillHook" } },
            { SkillUtil.CONFUSED_FISH, new SkillPrefabs() { resourcePath = "Skills/ConfusedFish" } },
            { SkillUtil.DANCING_FISH, new SkillPrefabs() { resourcePath = "Skills/DancingFish" } },
            { SkillUtil.SOLAR_FLARED_FISH, new SkillPrefabs() { resourcePath = "Skills/SolarFlaredFish" } }
        };

		/// <summary>
		/// Registers this instance for packet dispatch, creates both lookups, then starts the
		/// prefab loads.
		/// </summary>
		protected override void OnInitialized()
		{
			base.OnInitialized();

			Server.INSTANCE.RegisterPacketListeners(this);

			fishSkills = new Dictionary<int, SM_SKILL_INFO>();
			skillCooldowns = new Dictionary<SkillType, int>();
            LoadSkillResources();
		}

		[PacketListener]
		private void OnRecievedFishCollection(SM_FISH_COLLECTION packet)
		{
			// Both lookups are cleared first, so each collection packet fully replaces the
			// previous data instead of merging with it.
			fishSkills.Clear();
            skillCooldowns.Clear();

            // Pre-cache fish skills
            var fishEvolutions = packet.fishes.SelectMany(f => f.evolutions);
			foreach (var fishEvolution in fishEvolutions) 
			{
                var skill = fishEvolution.data.skill;
				SkillType skillType = SkillUtil.ServerToClientSkillType(skill.skillType);
                AddFishSkill(fishEvolution.FishEvolutionUniqueId, skill);
                // Cooldowns are keyed by skill type, not by evolution. When several evolutions
                // share a type, the one enumerated last sets the cooldown.
                AddSkillCooldown(skillType, skill.cooldownMs);
            }
        }

        [PacketListener]
        private void OnReceivedSkillSolarFlareCast(SM_SOLAR_FLARE packet)
        {
            // Frames ahead times seconds per frame. For example, frameId 110 at render frame 100
            // with FrameDuration 50 gives 10 × 0.05 = 0.5 s. The value is only logged here.
            float delayInSeconds = (float)(packet.frameId - MonoSingleton<WorldService>.Instance.CurrentRenderFrame) * (GameDataContainer.WorldData.FrameDuration / 1000f);

            Debug.LogWarningFormat("==== Solar Flare Received: startFrame:{0} | endFrame:{1} | currentFrame:{2} | delayTime:{3}s", packet.frameId, packet.endFrameId, MonoSingleton<WorldService>.Instance.CurrentRenderFrame, delayInSeconds);

            // Queue up a skill cast in the future
            var update = MonoSingleton<WorldService>.Instance.getOrCreateWorldFrameUpdate(packet.frameId);
            update.SolarFlare = packet;
        }

        [PacketListener]
		private void OnReceivedSkillCast(SM_SKILL_CAST packet)
		{
            // These cast listeners differ only in packet type. Each one queues through
            // AddSkillCast, which is why they all pass as SM_SKILL_CAST.
            AddSkillCast(packet);
        }

        [PacketListener]
        private void OnReceivedAreaSkillCast(SM_AREA_SKILL_CAST packet)
        {
            AddSkillCast(packet);
        }

        [PacketListener]
        private void OnReceivedToggleSkillCast(SM_TOGGLE_SKILL_CAST packet)
        {
            AddSkillCast(packet);
        }

        [PacketListener]
        private void OnReceivedActiveSkillCast(SM_CAST_ACTIVE_SKILL packet)
        {
            AddSkillCast(packet);
        }

        [PacketListener]
        private void OnReceivedCircleSectorAreaSkillCast(SM_CIRCLE_SECTOR_AREA_SKILL_CAST packet)
        {
            AddSkillCast(packet);
        }

        [PacketListener]
        private void OnReceivedAbnormalStateUpdate(SM_ABNORMAL_STATE_UPDATES packet)
        {
            // Holds one abnormal-state packet per frame. A later packet for the same frame
            // overwrites the earlier one.
            var update = MonoSingleton<WorldService>.Instance.getOrCreateWorldFrameUpdate(packet.frameId);
            update.SkillStateUpdates = packet;
        }

        /// <summary>
        /// Casts are applied in list order, which is the order AddSkillCast received them. A found
        /// caster activates its own FishSkillType, not the packet's type.
        /// </summary>
        public void ExecuteFishSkill(List<SM_SKILL_CAST> frameUpdate)
        {
			foreach (var skillPacket in frameUpdate)
            {
				CharacterController foundFish = MonoSingleton<CharacterManager>.Instance.GetCharacterController(skillPacket.casterId);
				if (foundFish != null)
                {
					foundFish.ActivateSkill(foundFish.FishSkillType, skillPacket.casterId, skillPacket);
				}
				else if (SkillUtil.ServerToClientSkillType(skillPacket.type) == SkillType.AREA_DAMAGE)
                {
                    ActiveAreaDamage((SM_AREA_SKILL_CAST)skillPacket);
                }
                else
                {
					Debug.LogWarning($"Trying to cast skill on non-existent fish: {skillPacket.casterId}");
				}
			}
		}

        /// <summary>
        /// Updates for eater ids with no character are skipped silently. States that map to NONE
        /// have no client effect.
        /// </summary>
        public void ExecuteFishSkillUpdates(SM_ABNORMAL_STATE_UPDATES packet)
        {
            foreach (var updatePacket in packet.updates)
            {
                CharacterController fish = MonoSingleton<CharacterManager>.Instance.GetCharacterController(updatePacket.EaterId);
                if (fish != null)
                {
                    // Removals run before additions, so a state that is both removed and added in
                    // one update ends up active.
                    foreach (var removedState in updatePacket.removedStates)
                    {
                        SkillType clientSideType = SkillUtil.AbnormalStateToSkill(removedState);
                        if (clientSideType != SkillType.NONE)
                            fish.DeactivateSkill(clientSideType);
                    }
                    foreach (var newState in updatePacket.newStates)
                    {
                        SkillType clientSideType = SkillUtil.AbnormalStateToSkill(newState);
                        if (clientSideType != SkillType.NONE)
                            fish.ActivateSkill(clientSideType, updatePacket.EaterId, null);
                    }
                }
            }
        }

        public void ExecuteSolarFlare(SM_SOLAR_FLARE packet)
        {
            // Uses endFrameId, so the delay runs to the flare's end. For example, an end 20 frames
            // ahead at FrameDuration 50 gives 1 s.
            float delayInSeconds = (float)(packet.endFrameId - MonoSingleton<WorldService>.Instance.CurrentRenderFrame) * (GameDataContainer.WorldData.FrameDuration / 1000f);
            Singleton<GameController>.Instance.PlaySolarFlareAnimation(delayInSeconds);
        }

        // After Receiving fish collection packet, Add the skill to the fish
        void AddFishSkill(int fishEvolutionId, SM_SKILL_INFO skill)
		{
			// The indexer overwrites on a duplicate id rather than throwing.
			fishSkills[fishEvolutionId] = skill;
		}

		/// <summary>
		/// Returns NONE for evolution ids missing from the last fish collection.
		/// </summary>
		public SkillType GetFishSkill(int fishEvolutionUniqueId)
        {
			if (fishSkills.ContainsKey(fishEvolutionUniqueId))
				return SkillUtil.ServerToClientSkillType(fishSkills[fishEvolutionUniqueId].skillType);
			return SkillType.NONE;
		}

		public float GetSkillSelfEffectTimeInSec(SkillType skillType)
        {
			// Only these five self-buff types have an effect time. Any other type returns 0.
			if (skillType == SkillType.INVISIBLE 
				|| skillType == SkillType.BLOW_UP
				|| skillType == SkillType.SPEED_UP
				|| skillType == SkillType.SHELL
				|| skillType == SkillType.SHRINK) {
				// Takes the first skill info of that type, in whatever order the dictionary
				// enumerates. Whichever of the two stat slots holds EFFECT_TIME supplies the
				// value.
				SM_SKILL_INFO skillInfo = fishSkills.Values.FirstOrDefault (skill => SkillUtil.ServerToClientSkillType (skill.skillType) == skillType);
				if (skillInfo != null) {
					if (skillInfo.statType == SkillStatType.EFFECT_TIME)
						return skillInfo.statValue;
					else if (skillInfo.statType2 == SkillStatType.EFFECT_TIME)
						return skillInfo.statValue2;
				}
			}

			return 0.0f;
		}

        private void ActiveAreaDamage(SM_AREA_SKILL_CAST skillCastPacket)
        {
            // Explodes the egg whose id equals the caster id, using the radius from the packet.
            FishEggSpawner fishEggSpawner = FishEggSpawner.GetInstance();
            ControllerFishEgg fishEgg = fishEggSpawner.GetFishEgg(skillCastPacket.casterId);
            if (fishEgg != null)
            {
				fishEgg.Explode(skillCastPacket.radius);
            }
            else
            {
                Debug.LogError("poo not found for explosion:" + skillCastPacket.casterId);
            }
        }

        void AddSkillCooldown(SkillType skill, int cooldownMs)
        {
            // Last write wins, the same as a plain indexer assignment.
            if (skillCooldowns.ContainsKey(skill))
            {
                skillCooldowns[skill] = cooldownMs;
            }
            else
            {
                skillCooldowns.Add(skill, cooldownMs);
            }
        }


        /// <summary>
        /// The cooldown map is checked first, and the skill-info search is the fallback.
        /// Milliseconds become seconds, so 1500 becomes 1.5. NONE returns 0 without a warning.
        /// </summary>
        public float GetSkillCooldownInSeconds(SkillType skillType)
        {
            if (skillCooldowns.ContainsKey(skillType))
            {
                return skillCooldowns[skillType] / 1000f;
            }

            // trying to find the info inside skill info
            SM_SKILL_INFO skillInfo = fishSkills.Values.FirstOrDefault(skill => SkillUtil.ServerToClientSkillType(skill.skillType) == skillType);
            if (skillInfo != null)
            {
                return skillInfo.cooldownMs / 1000f;
            }

            if (skillType != SkillType.NONE)
                Debug.LogWarning("Cooldown not found for skill: " + skillType);
            return 0f;
        }

        /// <summary>
        /// Gives the foodCost of the first skill info matching the type. Returns 0 for NONE or for
        /// an unknown type.
        /// </summary>
        public int GetMinRequirementForSkill(SkillType skillType)
        {
            if (skillType == SkillType.NONE)
                return 0;
			
			SM_SKILL_INFO skillInfo = fishSkills.Values.FirstOrDefault(skill => SkillUtil.ServerToClientSkillType(skill.skillType) == skillType);
            if (skillInfo != null)
                return skillInfo.foodCost;
			
			return 0;
        }

        /// <summary>
        /// Expects a key spelled as in prefabsToLoad. Unknown keys log an error and return null.
        /// </summary>
        public GameObject GetSkillPrefabObject(string skillType)
        {
            SkillPrefabs skillPrefab;
            if (prefabsToLoad.TryGetValue(skillType, out skillPrefab))
            {
                return (GameObject)skillPrefab.request.asset;
            }
			else
			{
				Debug.LogError("Asset for skill not found: " + skillType);
				return null;
			}
        }


		/// <summary>
		/// Unlike the effect-time lookup, this one is keyed directly by evolution id. It checks
		/// both stat slots for CHARGING_TIME and returns 0 when neither holds it.
		/// </summary>
		public float GetSkillCharingTimeInSec(int fishEvolutionUniqueId)
        {
			SM_SKILL_INFO skillInfo = null;
            if (fishSkills.TryGetValue(fishEvolutionUniqueId, out skillInfo))
            {
				if (skillInfo.statType == SkillStatType.CHARGING_TIME)
					return skillInfo.statValue;
				else if (skillInfo.statType2 == SkillStatType.CHARGING_TIME)
					return skillInfo.statValue2;
            }
				
            return 0f;
		}

        void AddSkillCast(SM_SKILL_CAST packet)
        {
            long frameId = packet.frameId;
            var update = MonoSingleton<WorldService>.Instance.getOrCreateWorldFrameUpdate(frameId);

            // The list is created lazily, so several casts arriving for one frame are appended in
            // arrival order.
            if (update.SkillCast == null)
            {
                update.SkillCast = new List<SM_SKILL_CAST>();
            }

            update.SkillCast.Add(packet);
        }

        private void LoadSkillResources()
        {
            foreach (var key in prefabsToLoad.Keys)
            {
                var prefab = prefabsToLoad[key];
                // Assigning a field through the indexer compiles only because SkillPrefabs is a
                // reference type. It leaves the dictionary's entries unchanged, so enumerating
                // Keys stays valid.
                prefabsToLoad[key].request = Resources.LoadAsync<GameObject>(prefab.resourcePath);
            }
        }
    }
}
