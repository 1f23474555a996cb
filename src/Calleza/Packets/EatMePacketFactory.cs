/*
 * Builds the type table this packet factory works from: each RegisterPacket call pairs one type
 * with a numeric id. The fishbowl packets below depend on it, calling GetPacketId before writing a
 * nested item and CreatePacket when reading one back. Ids are grouped into ranges by feature, as
 * the group comments mark, and every id in the method is distinct and larger than the one before
 * it. Embedded data types such as FishBowlTemplate and FishBowlOpenReward sit in the same table as
 * the top-level messages.
 */
using BranoVex.Network.Packets;
using Calleza.Packets.FriendsGame;

namespace Calleza.Packets
{
    /// <summary>
    /// Its only member is the RegisterPackets override, and the lookup and creation calls used
    /// elsewhere come from PacketFactoryImpl.
    /// </summary>
    public class EatMePacketFactory : PacketFactoryImpl
    {
        /// <summary>
        /// SM_FISHBOWL_SLOT writes the id that GetPacketId returns for its item and reads the item
        /// back through CreatePacket, so both ends of a connection need the same number for each
        /// type. Changing or reusing an existing number makes the same bytes be read as a different
        /// type.
        /// </summary>
        protected override void RegisterPackets()
        {
            // Packets at common server
            RegisterPacket<SM_BATCHED_PACKET>(1);
            // MSPacket and TSPacket have entries of their own here. CM_CLIENT_CAMPAIGN_INFO
            // derives from MSPacket yet is registered separately at 64056.
            RegisterPacket<MSPacket>(2);
            RegisterPacket<TSPacket>(3);
            RegisterPacket<SM_MASTER_SERVER_INIT>(4);
            RegisterPacket<SM_TABLE_SERVER_INIT>(5);
            RegisterPacket<SM_MASTER_CONNECTION_CLOSED>(6);
            RegisterPacket<SM_TABLE_CONNECTION_CLOSED>(7);
            // The compression request and its reply take the adjacent ids 8 and 9, which closes
            // the single-digit common range.
            RegisterPacket<CM_ENABLE_STREAM_COMPRESSION>(8);
            RegisterPacket<SM_STREAM_COMPRESSION_ENABLED>(9);

            // Packets at master server
            RegisterPacket<SM_GAME_STATE>(1001);
            RegisterPacket<CM_MASTER_AUTH>(1002);
            RegisterPacket<SM_MASTER_AUTH_RESPONSE>(1003);
            RegisterPacket<MASTER_PING>(1004);
            RegisterPacket<MASTER_PONG>(1005);

            // Player Data
            RegisterPacket<PlayerStatsBasePD>(1006);
            RegisterPacket<PrivatePlayerInfoBasePD>(1007);
            RegisterPacket<PublicPlayerInfoBasePD>(1008);
            RegisterPacket<SM_CHIPS_UPDATED>(1009);
            RegisterPacket<SM_EXP_UPDATED>(1010);
            RegisterPacket<SM_PREMIUM_CURRENCY_UPDATED>(1011);
            RegisterPacket<SM_VIP_BADGE>(1012);
            RegisterPacket<SM_CONNECT_TO_TABLE>(1013);
            RegisterPacket<SM_HIDE_ADS>(1014);
            RegisterPacket<SM_CLIENT_UPDATE_REWARD>(1015);
            RegisterPacket<SM_CLIENT_UPDATE_AVAIL>(1016);
            RegisterPacket<CM_UPDATE_AD_KEY>(1017);

            // Daily Rewards
            RegisterPacket<DailyRewardConfigPacketData>(3001);
            RegisterPacket<DayConfigPacketData>(3002);
            RegisterPacket<SM_DAILY_REWARD>(3003);

            // Market
            RegisterPacket<CM_GOOGLE_APP_PURCHASE>(4001);
            RegisterPacket<CM_ITUNES_VERIFY_TRANSACTION>(4002);
            RegisterPacket<PurchaseConfigPacketData>(4003);
            RegisterPacket<SM_PURCHASES_CONFIGURATION>(4004);
            RegisterPacket<SM_PURCHASE_RESULT>(4005);
            RegisterPacket<SalePacketData>(4006);
            RegisterPacket<CM_UNLOCK_SALE>(4007);
            RegisterPacket<SM_REMOVE_SALE>(4008);
            RegisterPacket<SM_SALES_CONFIGURATION>(4009);
            RegisterPacket<SM_SALE_UNLOCK_FAILED>(4010);
            RegisterPacket<SM_UNLOCKED_SALE>(4011);
            RegisterPacket<CM_PREMIUM_PURCHASE>(4012);
            RegisterPacket<CM_DAILY_PURCHASE>(4013);
            RegisterPacket<DailySaleData>(4014);
            RegisterPacket<SM_DAILY_SALES>(4015);

            //Leaderboard

            RegisterPacket<CM_REQUEST_LEADERBOARD>(5001);
            RegisterPacket<LeaderboardEntry>(5002);
            RegisterPacket<SM_LEADERBOARD>(5003);

            // Notifications
            RegisterPacket<CM_REGISTER_DEVICE_PUSH_NOTIFICATION>(6001);

            // Push notification clicked
            RegisterPacket<CM_PUSH_NOTIFICATION_CLICKED>(7001);
            RegisterPacket<SM_CONSUME_PUSHNOTIFICATION_KEY>(7002);

            // Announcements
            RegisterPacket<AnnouncementLinkInfoPD>(8001);
            RegisterPacket<SM_ANNOUNCEMENT>(8002);

            // Friends
            RegisterPacket<CM_FRIEND_INVITATION_RESPONSE>(9001);
            RegisterPacket<CM_REMOVE_FRIEND>(9002);
            RegisterPacket<CM_SEND_FRIEND_INVITATION>(9003);
            RegisterPacket<FriendDataBasePD>(9004);
            RegisterPacket<SM_FRIEND_INVITATION>(9005);
            RegisterPacket<SM_FRIEND_INVITATION_DENIED>(9006);
            RegisterPacket<SM_FRIEND_INVITATION_RESPONSE>(9007);
            RegisterPacket<SM_FRIEND_LOGGED_IN>(9008);
            RegisterPacket<SM_FRIEND_LOGGED_OUT>(9009);
            RegisterPacket<SM_FRIEND_PENDING_REQUESTS>(9010);
            RegisterPacket<SM_REMOVE_FRIEND>(9011);

            // Game Invitations
            RegisterPacket<SM_ALL_GAME_REQUESTS>(10001);
            RegisterPacket<SM_INVITED_TO_TABLE>(10002);
            RegisterPacket<GameInvitationPD>(10003);
            RegisterPacket<CM_INVITE_TO_TABLE>(12001);
            RegisterPacket<CM_TABLE_INVITATION_RESPONSE>(12002);

            // Facebook
            RegisterPacket<CM_FB_INVITES_REQUEST>(13001);
            RegisterPacket<SM_FB_INVITE_RESPONSE>(13002);

            // Referral
            RegisterPacket<SM_REWARD_FOR_INVITED_FRIEND>(14001);
            RegisterPacket<CM_CLAIM_REFERRAL_REWARD>(14002);
            RegisterPacket<SM_CLAIM_REFERRAL_REWARD_RESPONSE>(14003);

            //Achievements
            RegisterPacket<AchievementReward>(61001);
            RegisterPacket<CM_ACHIEVEMENT_DONE>(61002);
            RegisterPacket<SM_ACHIEVEMENT_REWARD>(61003);

            //Profile
            RegisterPacket<CM_PROFILE_REQUEST>(64003);
            RegisterPacket<EMPrivatePlayerInfoPD>(64004);
            RegisterPacket<EMPublicPlayerInfoPD>(64005);
            RegisterPacket<EatMePlayerStatsPD>(64006);
            RegisterPacket<SM_PLAYER_INFO>(64007);
            RegisterPacket<SM_PROFILE_RESPONSE>(64008);

            // Packets at game server
            RegisterPacket<FishEggData>(64011);
            RegisterPacket<FoodData>(64013);
            RegisterPacket<SeaWeedData>(64014);
            RegisterPacket<SettingsData>(64015);
            RegisterPacket<Vector2>(64016);
            RegisterPacket<WorldData>(64017);
            RegisterPacket<CM_BACK_TO_LOBBY>(64018);
            RegisterPacket<CM_MOVE_TOWARD_POINT>(64019);
            RegisterPacket<CM_PLAY>(64020);
            RegisterPacket<CM_POP_FISH_EGG>(64021);
            RegisterPacket<CM_REQUEST_EATER_SPLIT>(64023);
            RegisterPacket<CM_RESUME>(64024);
            RegisterPacket<CM_UPDATE_DIRECTION>(64025);
            RegisterPacket<SM_EATER_LEFT>(64031);
            RegisterPacket<SM_EATER_SPAWNED>(64032);
            RegisterPacket<SM_EATER_SPLIT>(64033);
            RegisterPacket<SM_EATER_TRAPPED>(64034);
            RegisterPacket<SM_RESUME_MOVEMENT>(64035);
            RegisterPacket<SM_SPAWN_FISH_EGG>(64036);
            RegisterPacket<SM_SPAWN_FOOD>(64038);
            RegisterPacket<SM_WORLD_INFO>(64041);
            RegisterPacket<CM_PING>(64042);
            RegisterPacket<SM_PONG>(64043);
            RegisterPacket<EaterData>(64044);
            RegisterPacket<EaterEatEater>(64045);
            RegisterPacket<EaterEatFishEgg>(64046);
            RegisterPacket<EaterEatFoods>(64047);
            RegisterPacket<EaterEats>(64048);
            RegisterPacket<EaterFoodUpdateData>(64049);
            RegisterPacket<EaterMovementUpdateData>(64050);
            RegisterPacket<SM_WORLD_FRAME_UPDATE>(64052);
            RegisterPacket<SM_GAME_SETTINGS>(64053);
            RegisterPacket<SM_GAME_OVER>(64054);
            RegisterPacket<SM_WORLD_DELETED>(64055);
            // Although its base type MSPacket is registered at 2 in the common block, this type
            // has its own id in the game server block.
            RegisterPacket<CM_CLIENT_CAMPAIGN_INFO>(64056);
            RegisterPacket<CM_CLIENT_EVENT>(64057);
            RegisterPacket<CM_CLIENT_EVENT_WITH_VALUE>(64058);
            RegisterPacket<CM_PLAY_WITH_FRIEND>(64059);
            RegisterPacket<WorldLeaderboardEntry>(64060);
            RegisterPacket<SM_WORLD_LEADERBOARD>(64061);
            RegisterPacket<CM_QUETTRA_PORTRAIT>(64062);
            RegisterPacket<PlayerPortrait>(64063);
            RegisterPacket<CM_UPDATE_FACEBOOK_ID>(64065);
            RegisterPacket<PlayerStatusPD>(64066);
            RegisterPacket<CoinData>(64075);
            RegisterPacket<EaterEatCoin>(64076);
            RegisterPacket<CM_RESUME_WITH_COINS>(64077);
            RegisterPacket<SM_RESUME_WITH_COINS_FAILED>(64078);
            RegisterPacket<SM_SPAWN_COIN>(64079);
            RegisterPacket<SM_DOUBLE_COIN_DAY_STATE>(64083);
            RegisterPacket<SM_FRIEND_JOINED>(64085);
            RegisterPacket<SM_FB_CONNECT_REWARD>(64086);
            RegisterPacket<DeathMatchEndEntry>(64087);
            RegisterPacket<SM_DEATH_MATCH_END>(64088);
            RegisterPacket<SM_WORLD_GAME_STATE>(64089);
            RegisterPacket<CM_SUICIDE>(64090);
            RegisterPacket<CM_OPEN_FISHBOWL_SLOT>(64091);
            RegisterPacket<CM_UNLOCK_FISHBOWL_SLOT>(64092);
            // SM_FISHBOWL_SLOT embeds one FishBowlTemplate and SM_OPEN_FISHBOWL_SLOT a list of
            // FishBowlOpenReward. Both call GetPacketId on those nested objects while writing, and
            // they rely on the entries at 64099 and 64106 for it.
            RegisterPacket<SM_FISHBOWL_SLOT>(64093);
            RegisterPacket<SM_OPEN_FISHBOWL_SLOT>(64094);
            RegisterPacket<SM_UNLOCK_FISHBOWL_SLOT>(64095);
            RegisterPacket<FishBowlReward>(64098);
            // SM_FISHBOWL_SLOT and SM_FISHBOWL_TEMPLATES both build FishBowlTemplate objects
            // through CreatePacket and cast the result to this type.
            RegisterPacket<FishBowlTemplate>(64099);
            RegisterPacket<SM_ABNORMAL_STATE_UPDATE>(64100);
            RegisterPacket<SM_ABNORMAL_STATE_UPDATES>(64101);
            RegisterPacket<SM_AREA_SKILL_CAST>(64102);
            RegisterPacket<SM_SKILL_INFO>(64103);
            RegisterPacket<CM_FORCED_OPEN_FISHBOWL_SLOT>(64105);
            // SM_OPEN_FISHBOWL_SLOT builds one of these through the factory for each reward entry
            // it reads.
            RegisterPacket<FishBowlOpenReward>(64106);
            RegisterPacket<SM_SKILL_CAST>(64107);
            RegisterPacket<CM_CLAIM_DAILY_REWARD>(64108);
            RegisterPacket<SM_CLAIM_DAILY_REWARD>(64109);
            RegisterPacket<SM_DAILY_REWARD_INFO>(64111);
            RegisterPacket<CM_CLAIM_DAILY_TASK_REWARD>(64112);
            RegisterPacket<SM_DAILY_TASK_INFO>(64113);
            RegisterPacket<SM_DAILY_TASK_REWARD>(64114);
            RegisterPacket<CM_SELECT_FISH>(64115);
            RegisterPacket<CM_UNLOCK_FISH>(64116);
            RegisterPacket<FishData>(64117);
            RegisterPacket<SM_FISH_COLLECTION>(64118);
            RegisterPacket<SM_FISH_INFO>(64119);
            RegisterPacket<SM_FISH_INFO_UPDATE>(64120);
            RegisterPacket<SM_SELECTED_FISH>(64121);
            RegisterPacket<SM_UNLOCK_FISH_RESULT>(64122);
            RegisterPacket<CM_SELECT_SKIN>(64124);
            RegisterPacket<SM_BOUGHT_SKIN>(64125);
            RegisterPacket<SM_BOUGHT_SKINS>(64127);
            RegisterPacket<SM_SELECT_SKIN>(64130);
            RegisterPacket<SM_CAST_ACTIVE_SKILL>(64131);
            RegisterPacket<SM_TOGGLE_SKILL_CAST>(64132);
            // This packet carries a counted list of the FishBowlTemplate type registered at 64099.
            RegisterPacket<SM_FISHBOWL_TEMPLATES>(64133);
            RegisterPacket<SM_SOLAR_FLARE>(64134);
            RegisterPacket<CM_TUTORIAL_REWARD>(64135);
            RegisterPacket<SM_TUTORIAL_REWARD>(64136);
            RegisterPacket<CM_SET_PLAYER_NAME>(64137);
            RegisterPacket<CM_WATCHED_VIDEO>(64138);
            RegisterPacket<CM_LAST_GAME_RESULT_RECEIVED>(64139);
            RegisterPacket<SM_EATER_EVOLVED>(64140);
            RegisterPacket<SM_ITEM_INFO>(64141);
            RegisterPacket<SM_OFFLINE_REWARD>(64142);
            RegisterPacket<CM_CLAIM_OFFLINE_REWARD>(64143);
            RegisterPacket<SM_FISH_EVOLUTION_INFO>(64144);
            RegisterPacket<CM_CLAIM_FISH>(64145);
            RegisterPacket<CM_CLAIM_FISH_NOW>(64146);
            RegisterPacket<SM_CLAIM_FISH_RESULT>(64147);
            RegisterPacket<FishLevelTemplate>(64148);
            RegisterPacket<SM_FISH_EVOLUTION_UPDATE>(64149);
            RegisterPacket<SM_FISH_INFO_STATS_UPDATE>(64150);
            RegisterPacket<SM_CIRCLE_SECTOR_AREA_SKILL_CAST>(64151);
            RegisterPacket<LeaderboardRewardInfo>(64152);
            RegisterPacket<SM_LEADERBOARDS_REWARDS>(64153);
            RegisterPacket<CM_GIVE_GIFT>(64154);
            RegisterPacket<CM_SET_GIFT_NEEDED_ITEM>(64155);
            RegisterPacket<SM_GIVE_GIFT_RESPONSE>(64156);
            RegisterPacket<SM_SELF_NEEDED_ITEM_INFO>(64157);
            RegisterPacket<SM_OTHER_NEEDED_ITEM_INFO>(64158);
            RegisterPacket<CM_CLAIM_GIFT_ITEM>(64159);
            RegisterPacket<CM_PLAY_TOURNAMENT>(64160);
            RegisterPacket<SM_PLAY_TOURNAMENT_FAILED>(64161);
            RegisterPacket<SM_TOURNAMENT_INFO>(64162);
            RegisterPacket<CM_INVITE_OFFLINE>(64163);
            RegisterPacket<CM_INVITE_ONLINE>(64164);
            RegisterPacket<CM_PLAYERS_STATUS>(64165);
            RegisterPacket<CM_PLAYERS_STATUS_EX>(64166);
            RegisterPacket<FriendPD>(64167);
            RegisterPacket<SM_FRIEND_INFO>(64168);
            RegisterPacket<SM_INVITE_ONLINE>(64169);
            RegisterPacket<SM_NEW_FRIEND_DATA>(64170);
            RegisterPacket<SM_PLAYERS_STATUS>(64171);
            RegisterPacket<SM_KARMA_UPDATE>(64172);
            RegisterPacket<SM_PROFILE_NOT_EXIST_RESPONSE>(64173);
            // This is the highest id in the table. Keeping the list ascending means a new game
            // server type goes after this line with a larger number.
            RegisterPacket<CM_SWAP_EXTRA_FISHBOWL>(64174);
        }
    }
}
