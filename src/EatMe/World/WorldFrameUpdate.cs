/*
 * Bundles everything the server reported for one simulation frame: the frame-wide update packet,
 * lists of per-event packets such as splits, spawns and skill casts, and single-instance state
 * packets.
 */
using System.Collections.Generic;
using Calleza.Packets;

namespace EatMe.World
{
    public class WorldFrameUpdate
    {
        public readonly long frame;
        public SM_WORLD_FRAME_UPDATE UpdateData;

        /// <summary>
        /// The constructor creates none of these lists, so each stays null until code assigns it,
        /// and readers must check before iterating.
        /// </summary>
        public List<SM_EATER_TRAPPED> EaterTrappedActions;

        public List<SM_EATER_SPLIT> EaterSplitActions;

        public List<SM_RESUME_MOVEMENT> ResumeMovement;

        public List<SM_SPAWN_FISH_EGG> SpawnNewFishEggs;
        
        public List<SM_EATER_SPAWNED> SpawnNewEater;

        public List<SM_EATER_LEFT> EaterLeft;

        public List<SM_SPAWN_COIN> SpawnNewCoins;

        public List<SM_EATER_EVOLVED> Evolved;
        
        [System.Obsolete]
        public SM_GAME_OVER GameOver;

        public List<SM_SKILL_CAST> SkillCast;
        public SM_ABNORMAL_STATE_UPDATES SkillStateUpdates;
        public SM_DEATH_MATCH_END DeathMatchEnd;

        public SM_SOLAR_FLARE SolarFlare;

        public WorldFrameUpdate(long frame)
        {
            this.frame = frame;
        }
    }
}
