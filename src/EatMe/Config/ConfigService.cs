/*
 * Holds the game's settings in one dictionary keyed by ConfigNames, with values kept as objects
 * and read back by parsing their ToString text. Awake fills in client defaults, loads the build
 * config asset, registers for server packets and writes the client version into every
 * GameAnalytics build entry. When SM_GAME_SETTINGS arrives, server values replace the defaults,
 * player choices saved in PlayerPrefs win for user settings, and a few values are then hard-set.
 * The new volumes are then passed to AudioService. SetPlayerPref writes a value to memory and to
 * PlayerPrefs together.
 */
using EatMe.Scripts.Util;
using EatMe.UI.Game;
using System;
using System.Collections.Generic;
using EatMe.Movement;
using BranoVex.Audio;
using BranoVex.Config;
using BranoVex.Network;
using BranoVex.Util;
using UnityEngine;
using BranoVex.Network.Packets;
using Calleza.Packets;
using EatMe.FriendList;
using Debug = BranoVex.Util.Debug;

namespace EatMe.Config
{
    public class ConfigService : MonoSingleton<ConfigService>
    {
        private const string BUILD_CONFIG_PATH = "Config/CallezaTollBoxConfig";
        public BranoVexConfig Config { get; private set; }

        [Serializable]
        public class SupportInfo
        {
            public string EmailAddress;
            public string EmailBody;
        }
        public SupportInfo SupportConfig;

        [Serializable]
        public class ShareInfo
        {
            public string ShareFromLobbyText;
        }
        public ShareInfo ShareConfig;

        /// <summary>
        /// Values may be numbers, bools, enums or strings taken from PlayerPrefs; the typed getters
        /// below parse them, so both forms read back the same.
        /// </summary>
        private readonly Dictionary<ConfigNames, object> config = new Dictionary<ConfigNames, object>();

        protected override void Awake()
        {
            base.Awake();
            // Defaults go in before the server listener is registered, so every getter works
            // before settings arrive.
            RegisterClientDefaults();
            Config = Resources.Load<BranoVexConfig>(BUILD_CONFIG_PATH);
            Server.INSTANCE.RegisterPacketListeners(this);
            for (int i=0;i<GameAnalyticsSDK.GameAnalytics.SettingsGA.Build.Length; i++)
            {
                // Every build entry gets the same client version string.
                GameAnalyticsSDK.GameAnalytics.SettingsGA.Build[i] = Config.AuthConfig.ClientVersionStr;
            }
        }

        public void Init()
        {
            RegisterClientDefaults();
        }

        [PacketListener]
        private void OnReceiveGameSettings(SM_GAME_SETTINGS packet)
        {
            config[ConfigNames.FIXED_JOYSTICK] = packet.DefaultControlsFixedJoystick;
            // A saved player value wins over the server default; PlayerPrefs returns it as a
            // string.
            config[ConfigNames.DEFAULT_ALWAYS_MOVE] = GetPlayerPref(ConfigNames.DEFAULT_ALWAYS_MOVE, packet.DefaultAlwaysMove);

            config[ConfigNames.DEFAULT_SHOW_BUTTONS] = GetPlayerPref(ConfigNames.DEFAULT_SHOW_BUTTONS, packet.DefaultShowButtons);

            config[ConfigNames.DEFAULT_MUSIC_VOLUME] = GetPlayerPref(ConfigNames.DEFAULT_MUSIC_VOLUME, packet.DefaultMusicVol);
            config[ConfigNames.DEFAULT_SOUND_VOLUME] = GetPlayerPref(ConfigNames.DEFAULT_SOUND_VOLUME, packet.DefaultSoundVol);

            // Stores either the enum value or the saved enum name; GetConfigEnum reads both.
            config[ConfigNames.DEFAULT_CONTROLS] = GetPlayerPref(ConfigNames.DEFAULT_CONTROLS, packet.DefaultControlsJoystick ? MovementType.JOYSTICK : MovementType.TAP);
            config[ConfigNames.MIN_SCORE_TO_SHOW_BANNER] = packet.MinScoreToShowBanner;
            config[ConfigNames.POOR_CONNECTION_MS] = packet.PoorConnectionMs;
            config[ConfigNames.SHOW_AD_EVENT_INTERVAL_SECONDS] = packet.ShowAddEventIntervalSec;
            config[ConfigNames.RESPAWN_BY_VIDEO_ADS] = packet.RespawnByVideoAds;
            config[ConfigNames.CONTINUE_USE_NO_BUTTON] = packet.ContinueUseNoButton;
            config[ConfigNames.FB_CONNECT_BONUS] = packet.FBConnectBonus;

            config[ConfigNames.TOGGLE_PUSH_NOTIFICATION] = GetPlayerPref(ConfigNames.TOGGLE_PUSH_NOTIFICATION, true);

            config[ConfigNames.OPEN_FISH_BOWL_PER_MINUTE_COST] = packet.OpenFishBowlPerMinuteCost;
            config[ConfigNames.CONTINUE_COUNTDOWN_SEC] = packet.continueCountdownSec;

            config[ConfigNames.DEFAULT_BUTTON_POSITION] = GetPlayerPref(ConfigNames.DEFAULT_BUTTON_POSITION, ButtonPositionType.LEFT);
            config[ConfigNames.DEFAULT_VIBRATION] = GetPlayerPref(ConfigNames.DEFAULT_VIBRATION, true);

            // Fixed at 0.25 on the client whatever the packet holds.
            config[ConfigNames.CLAIM_FISH_PER_MINUTE_COST] = 0.25f;
            Debug.Log("=== TODO : HARD CODE CLAIM_FISH_PER_MINUTE_COST to .25f, fix it once server sending correct data.");

            MonoSingleton<AudioService>.Instance.SetVolumeBG(GetConfigFloat(ConfigNames.DEFAULT_MUSIC_VOLUME));
            MonoSingleton<AudioService>.Instance.SetVolumeSFX(GetConfigFloat(ConfigNames.DEFAULT_SOUND_VOLUME));

            FriendService.Instance.UpdateFBInviteRewardAmmount(packet.fbFriendInviteChipReward, packet.fbFriendInvitePremiumReward, packet.referralsChipLimitReward, packet.referralsPremiumLimitReward);
            config[ConfigNames.MAX_FRIEND_INVITE_LIMIT] = packet.referralLimit;
            config[ConfigNames.WATCH_VIDEO_REWARD] = packet.shellsForWatchingVideo;
            Debug.Log("Settings : Get invite bonus ammunt from server " + packet.fbFriendInvitePremiumReward + " max invites " + packet.fbFriendsLimit +
                " max reward " + packet.referralsPremiumLimitReward);

            config[ConfigNames.ENABLE_POO_TUTORIAL] = packet.pooTutorialOn;
            config[ConfigNames.MAX_TICKET_COUNT] = packet.maxTournamentTickets;
            config[ConfigNames.INVITE_FRIEND_POPUP_CHANCE] = packet.friendsPopupChance;

            config[ConfigNames.INVITE_FRIEND_WITH_NO_FRIENDS_CHANCE] = packet.noFriendsPopupChance;
            config[ConfigNames.WATCH_VIDEO_LIMIT] = packet.watchingVideoDailyLimit;

            // Set to the same 0.05 the client defaults use.
            config[ConfigNames.FISH_TURN_ANGLE_PER] = 0.05f;

            // Written last, so it replaces the value read from PlayerPrefs or the packet a few
            // lines above; always-move ends up true.
            config[ConfigNames.DEFAULT_ALWAYS_MOVE] = true;
        }

        /// <summary>
        /// Also run by Init, which resets the keys below to these defaults, e.g. POOR_CONNECTION_MS
        /// goes back to 250 even after server settings.
        /// </summary>
        private void RegisterClientDefaults()
        {
            Debug.Log("Initialized Config Service!");
            config[ConfigNames.OPEN_FISH_BOWL_PER_MINUTE_COST] = 1;
            config[ConfigNames.TOURNAMENT_COOLDOWN_COST] = 1;
            config[ConfigNames.SHOW_AD_EVENT_INTERVAL_SECONDS] = 10 * 60;
            config[ConfigNames.POOR_CONNECTION_MS] = 250;
            config[ConfigNames.MIN_SCORE_TO_SHOW_BANNER] = 50;
            // The default becomes the string "0.5" when nothing is saved, which GetConfigFloat
            // parses back to 0.5.
            config[ConfigNames.DEFAULT_MUSIC_VOLUME] = GetPlayerPref(ConfigNames.DEFAULT_MUSIC_VOLUME, 0.5f);
            config[ConfigNames.DEFAULT_SOUND_VOLUME] = GetPlayerPref(ConfigNames.DEFAULT_SOUND_VOLUME, 0.5f);
            config[ConfigNames.FIRST_GAME] = GetPlayerPref(ConfigNames.FIRST_GAME, true);
            config[ConfigNames.BATTLE_COUNT] = GetPlayerPref(ConfigNames.BATTLE_COUNT, 0);
			config[ConfigNames.TUTORIAL_BATTLE_COUNT] = GetPlayerPref(ConfigNames.TUTORIAL_BATTLE_COUNT, 0);

            config[ConfigNames.BATTLE_COUNT_TO_UNLOCK_QUEST] = GetPlayerPref(ConfigNames.BATTLE_COUNT_TO_UNLOCK_QUEST, 1);

            config[ConfigNames.BATTLE_COUNT_TO_UNLOCK_FRIEND] = GetPlayerPref(ConfigNames.BATTLE_COUNT_TO_UNLOCK_FRIEND, 3);
            config[ConfigNames.BATTLE_COUNT_TO_UNLOCK_SHOP] = GetPlayerPref(ConfigNames.BATTLE_COUNT_TO_UNLOCK_SHOP, 5);
            config[ConfigNames.BATTLE_COUNT_TO_UNLOCK_LEADERBOARD] = GetPlayerPref(ConfigNames.BATTLE_COUNT_TO_UNLOCK_LEADERBOARD, 10);
            config[ConfigNames.BATTLE_COUNT_TO_UNLOCK_TASK] = GetPlayerPref(ConfigNames.BATTLE_COUNT_TO_UNLOCK_TASK, 15);
            config[ConfigNames.BATTLE_COUNT_TO_UNLOCK_FREE_SHELL] = GetPlayerPref(ConfigNames.BATTLE_COUNT_TO_UNLOCK_FREE_SHELL, 20);

			Debug.Log("== TODO | Hard Code Unlock Tourament Requirement to 10 Battles for test only, Reset it back to 25 !!");
            config[ConfigNames.BATTLE_COUNT_TO_UNLOCK_TOURAMENT] = GetPlayerPref(ConfigNames.BATTLE_COUNT_TO_UNLOCK_TOURAMENT, 10);

			config[ConfigNames.DAILY_SHOP_TOOLTIP] = GetPlayerPref(ConfigNames.DAILY_SHOP_TOOLTIP, false);
			config[ConfigNames.HIDE_EVOLUTION_TOOLTIP] = GetPlayerPref(ConfigNames.HIDE_EVOLUTION_TOOLTIP, 0);
            config[ConfigNames.CLAIM_QUESTS_COUNT] = GetPlayerPref(ConfigNames.CLAIM_QUESTS_COUNT, 0);
            config[ConfigNames.MAX_FRIEND_INVITE_LIMIT] = GetPlayerPref(ConfigNames.MAX_FRIEND_INVITE_LIMIT, 15);

            config[ConfigNames.FISH_TURN_ANGLE_PER] = 0.05f;

            config[ConfigNames.BATTLE_TOURAMENT_MODE] = GetPlayerPref(ConfigNames.BATTLE_TOURAMENT_MODE, false);
            config[ConfigNames.EVERYPLAY_FACE_CAM_ENABLE] = GetPlayerPref(ConfigNames.EVERYPLAY_FACE_CAM_ENABLE, false);
        }

        public void SetPlayerPref(ConfigNames configName, object newValue)
        {
            config[configName] = newValue;
            // PlayerPrefs holds only text, e.g. true is saved as "True"; the in-memory value keeps
            // its original type.
            PlayerPrefs.SetString(configName.ToString(), newValue.ToString());
        }

        public void DeletePlayerPref(ConfigNames configName)
        {
            // Only the saved copy is removed; the in-memory value stays until something overwrites
            // it.
            PlayerPrefs.DeleteKey(configName.ToString());
        }

        public string GetPlayerPref(ConfigNames configName, object defaultValue)
        {
            // Always returns a string; the default is turned into text when the key is missing.
            return PlayerPrefs.GetString(configName.ToString(), defaultValue.ToString());
        }

        public float GetConfigFloat(ConfigNames configName)
        {
            // Throws KeyNotFoundException for a name never set, and a parse exception if the
            // stored text is not a number.
            return float.Parse(config[configName].ToString());
        }

        public int GetConfigInt(ConfigNames configName)
        {
            return int.Parse(config[configName].ToString());
        }

        public string GetConfigString(ConfigNames configName)
        {
            return config[configName].ToString();
        }

        public bool GetConfigBool(ConfigNames configName)
        {
            // bool.Parse accepts "True" and "False" in any case, matching what ToString writes.
            return bool.Parse(config[configName].ToString());
        }

        public T GetConfigEnum<T>(ConfigNames configName)
        {
            // Turns the stored value's text into T by enum name, so the value must be a member of
            // T.
            return (T)Enum.Parse(typeof(T), config[configName].ToString());
        }
    }
}
