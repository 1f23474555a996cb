/*
 * Holds process-wide client state in static fields: player data, world settings, camera and
 * scaling settings with preset values, the selected fish and a few flags. PlayerData keeps player
 * counters, an item-count dictionary and tournament data. It derives tier, star and ticket counts
 * from stored values rather than storing them.
 */
using System;
using Calleza.Packets;
using EatMe.Character;
using EatMe.GameData;
using System.Collections.Generic;

namespace EatMe.Scripts.GameData
{
	public static class GameDataContainer
	{
		/// <summary>
		/// Readonly fixes only the reference; the PlayerData object itself stays mutable.
		/// </summary>
		public readonly static PlayerData PlayerData = new PlayerData();
		public static WorldData WorldData;
		public static SettingsData SettingsData = new SettingsData()
		{
			CamConstant1 = 1f,
			CamConstant2 = 1f,
			CamConstant3 = 0f,
			DefaultCamSize = 20f,
			SplistCamMult1 = 1f,
			SplistCamMult2 = 1.04f,
			SplistCamMult3 = 1.06f,
			SplistCamMult4 = 1.07f,
			SplistCamMult5 = 1.08f,
			SplistCamMult6 = 1.09f,
			SplistCamMult7 = 1.1f,
			SplistCamMult8 = 1.11f,
			ScaleConstant1 = 1f,
			ScaleConstant2 = 6f,
			ScaleConstant3 = 0.3f,
			ScaleConstant4 = 800f,
			maxSplicCount = 4,
			FishTurnSpeed = 500f,
		};
		public static bool IsTestUser;
		public static FishType SelectedFish;
		public static int ContinueCostCoin;
		public static bool AdsEnabled = true;
		public static bool CanResume = true;
		public static DateTime firstLoginDate;
		public static DateTime lastLoginDate;
	}

	public class PlayerData
	{
		public long PlayerId;
		public int TotalOpenedFishBowls;
		public long coin;
		public Dictionary<short, int> Items = new Dictionary<short, int>();
		public long PremiumCurrency;
		public EatMePlayerStatsPD PlayerStats = new EatMePlayerStatsPD();

		//-----stuff for tournament====
		public int TotalFriendReferrals {get;set;}
		internal sbyte TotalStarsCollected {get;set;}
		public bool ReceivedFbConnectBonus;
		public bool RegisteredForTournament;
		string playerName = string.Empty;

		public const int TICKET_ITEM_ID = 30000;

		public PlayerData ()
		{
			// Goes through the setter, so constructing an instance logs a change from empty to
			// empty.
			Name = string.Empty;
		}

		public string Name 
		{
			get{
				return playerName;
			}
			internal set
			{
				SetName (value);
			}
		}

		public TournamentTier TournamentTier {
			get {
				return CalculateTier (TotalStarsCollected);
			}
		}

		public int StarCount {
			// Stars left toward the next tier: 13 collected gives 3.
			get { return TotalStarsCollected % 5; }
		}

		public int TicketCount {
			// Items maps an item id to its count. With no ticket entry the count is 0.
			get { return Items.ContainsKey (TICKET_ITEM_ID) ? Items [TICKET_ITEM_ID] : 0; }
		}

		public TournamentTier CalculateTier(int stars)
		{
			// Every 5 stars raise the tier by one, starting from 1: 0 stars gives 1, and 13 gives
			// floor(2.6) + 1 = 3.
			return (TournamentTier)(UnityEngine.Mathf.FloorToInt(stars / 5f) + 1);
		}

		void SetName(string newName)
		{
			UnityEngine.Debug.LogFormat("Changing player name : {0} >> {1}", Name, newName);
			playerName = newName;
		}
	}
}
