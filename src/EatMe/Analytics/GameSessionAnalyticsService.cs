/*
 * Collects per-match statistics for the local player and reports them to the analytics service
 * when the server announces a death match end. Two public counters, paid respawns and evolutions,
 * build up during a match. OnGameOverStats reads them together with the player's row in the end
 * packet and sends a series of END_GAME_INFO values plus progression and kill/death events. It
 * then zeroes the counters through ResetData so the next match starts from zero. Packet listeners
 * are registered once, in OnInitialized.
 */
using System;
using System.Linq;

using UnityEngine;

using BranoVex.Util;
using Calleza.Enums;


using Calleza.Packets;
using BranoVex.Network;
using BranoVex.Network.Packets;
using BranoVex.Network.Event;
using BranoVex.EventDispatcher;

using EatMe.FishCollection;

using EatMe.Scripts.GameData;

namespace EatMe.Analytics
{
    public class GameSessionAnalyticsService : Singleton<GameSessionAnalyticsService>
    {
        /// <summary>
        /// Public so other code can add to it; nothing in this class increments it, and it is
        /// zeroed after each end-of-match report.
        /// </summary>
        public int PaidRespawnCount = 0;
        public int EvolveCount = 0;

        protected override void OnInitialized()
        {
            base.OnInitialized();
            // Hooks the [PacketListener] methods of this instance, such as OnGameOverStats, to
            // incoming server packets.
            Server.INSTANCE.RegisterPacketListeners(this);
        }

        [PacketListener]
        void OnGameOverStats(SM_DEATH_MATCH_END packet)
        {
            // The player's own row is matched by player id.
            var playerResult = packet.result.FirstOrDefault(r => r.ownerId == GameDataContainer.PlayerData.PlayerId);
            // Position of that row in the result array, or -1 if absent; it is sent as the numeric
            // value of the fish and trophy events below.
            var playerIndex = Array.FindIndex<DeathMatchEndEntry>(packet.result, r => r.ownerId == GameDataContainer.PlayerData.PlayerId);
            // The selected fish set's name keys several events, so stats can be grouped per fish.
            var fishNameUsed = Singleton<FishCollectionService>.Instance.SelectedFishSet.Name;

            Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.END_GAME_INFO, "PaidRespawnCount", PaidRespawnCount);
            Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.END_GAME_INFO, "TotalDeaths", playerResult.deaths);
            Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.END_GAME_INFO, "TotalKills", playerResult.points);
            Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.END_GAME_INFO, "KillSTreak", playerResult.killStreak);
            Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.END_GAME_INFO, "FISH_INFO:"+fishNameUsed, playerIndex);
            // The skin id is cast to FishSkinType so the enum name, not the raw number, appears in
            // the event string.
            Singleton<AnalyticsService>.Instance.SendClientAnalyticEvent(ClientAnalyticEvent.END_GAME_INFO, "FISH_INFO:" + fishNameUsed + ":SKIN_ID:" + (FishSkinType)playerResult.fishSkinId);
            Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.END_GAME_INFO, "FoodCount", playerResult.foodCount);
            // Trophies are reported as a range label from GetTrophyPoolStr rather than an exact
            // count.
            Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.END_GAME_INFO, "TrophyInfo:"+ GetTrophyPoolStr(playerResult.trophies), playerIndex);
            Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.END_GAME_INFO, "BotTier", packet.botTier);
            Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.END_GAME_INFO, "BotCount", packet.result.Count(r => r.isBot));
            Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.END_GAME_INFO, "EvolveCount", EvolveCount);            
            // Total experience is the sum of its four parts and is keyed by the selected fish's
            // level.
            Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.END_GAME_INFO, "ExpGained:Level" + Singleton<FishCollectionService>.Instance.SelectedFishSet.Level, packet.evoExp + packet.foodExp + packet.killStreaksExp + packet.killsExp);

            Singleton<AnalyticsService>.Instance.StartEvent(fishNameUsed, packet.botTier.ToString());
            Singleton<AnalyticsService>.Instance.SendProgressionEventWithScore(ClientAnalyticEvent.KD_SCORE, fishNameUsed, playerResult.points - playerResult.deaths);
            // Deaths of zero would divide by zero, so points are sent as-is; otherwise the float
            // cast keeps the fraction, e.g. 7 points and 2 deaths give 3.5, not 3.
            Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.FISH_KD_RATIO, fishNameUsed, playerResult.deaths == 0 ? playerResult.points : ((float)playerResult.points / playerResult.deaths));
            // The last argument is true when playerIndex is 10 or lower.
            Singleton<AnalyticsService>.Instance.SendProgressionEvent(ClientAnalyticEvent.SUCCESSFUL_GAME, fishNameUsed, packet.botTier.ToString(), playerIndex <= 10);

            // For example, disposable true, pointer 3 and average 2.5 give
            // "BowlDropInfo:DISPOSABLE:POINTER_3_AVG_2.5".
            Singleton<AnalyticsService>.Instance.SendClientAnalyticEvent(ClientAnalyticEvent.END_GAME_INFO, string.Format("BowlDropInfo:{0}:POINTER_{1}_AVG_{2}", packet.disposable ? "DISPOSABLE" : "REGULAR", packet.pointer, packet.placeAvg));
            
            // Runs after every send, so the counters reported above are the full totals for this
            // match.
            ResetData();
        }

        void OnEvolvedEvent(SM_EATER_EVOLVED evolved)
        {
            // Only evolutions owned by the local player, by WorldService's player id, are counted.
            if(evolved.ownerId == WorldService.Instance.PlayerId) {
                EvolveCount++;
            }
        }

        private void ResetData()
        {
            EvolveCount = 0;
            PaidRespawnCount = 0;
        }

        /// <summary>
        /// Thresholds are checked in ascending order and the first match wins: 300 trophies give
        /// "251-500", 12000 give "10000+".
        /// </summary>
        private string GetTrophyPoolStr(int trophies)
        {
            if (trophies < 100) return "0-99";
            if (trophies < 250) return "100-250";
            if (trophies < 500) return "251-500";
            if (trophies < 1000) return "501-1000";
            if (trophies < 2000) return "1001-2000";
            if (trophies < 5000) return "2001-5000";
            if (trophies < 10000) return "5001-10000";
            return "10000+";
        }
    }
}
