/*
 * Keeps the local player's currencies, trophies, stats, items and ad flag in the shared
 * GameDataContainer.PlayerData, updating them from server packets. The full player-info packet
 * fills most fields, then asks the profile service for the display name. Smaller packets update
 * single values. Each change raises a matching event so listeners can refresh. The Enough* and
 * GetItemCount helpers read the same container, so they reflect only what the server has sent or
 * what SetName and SetGamePlayedCount wrote.
 */
using Calleza.Packets;
using BranoVex.EventDispatcher;
using BranoVex.EventDispatcher.Unity.UnityEventListeners;
using BranoVex.Network;
using BranoVex.Network.Event;
using BranoVex.Network.Packets;
using BranoVex.Util;
using UnityEngine;
using Debug = BranoVex.Util.Debug;

namespace EatMe.GameData
{
	public class PlayerGameDataService : Singleton<PlayerGameDataService>
	{
		/// <summary>
		/// These four events start with an empty delegate, so Invoke needs no null check; the two
		/// below do not.
		/// </summary>
		public event System.Action OnPlayerCoinUpdated = delegate {};
		public event System.Action OnPlayerPremiumCurrencyUpdated = delegate {};
		public event System.Action OnPlayerTrophiesUpdated = delegate { };
		public event System.Action OnPlayerInfoUpdated = delegate { };
        public event System.Action OnPlayerStatsUpdated;
        /// <summary>
        /// Takes the item id and its new amount, and is raised before the stored count changes.
        /// </summary>
        public event System.Action<short, short> OnPlayerItemPreUpdate;
        public int GamePlayedCount { get { return EatMe.Scripts.GameData.GameDataContainer.PlayerData.PlayerStats.gamesPlayed; } }

        protected override void OnInitialized()
		{
			base.OnInitialized ();

			// Registers this instance with the server so the [PacketListener]-marked handlers
			// below can be called for incoming packets.
			Server.INSTANCE.RegisterPacketListeners(this);
		}

		[PacketListener]
		private void OnReceivedProfileInfo(SM_PROFILE_RESPONSE packet)
		{
			// Profile responses for other players are ignored; only the local player's stats are
			// replaced.
			if (packet.publicInfo.uniqueId == Scripts.GameData.GameDataContainer.PlayerData.PlayerId)
			{
				Scripts.GameData.GameDataContainer.PlayerData.PlayerStats = packet.stats;
			}
		}

        [PacketListener]
        void OnReceivePlayerInfo(SM_PLAYER_INFO packet)
        {
            Debug.Log(string.Format("[OnReceivePlayerInfo] id:{0}, coin:{1} gamesPlayed:{2}", packet.playerId, packet.chips, packet.playerStats.gamesPlayed));

            // Stats are replaced first because UpdateTrophies below writes into
            // PlayerStats.trophies; in the reverse order the new stats object would overwrite that
            // write.
            Scripts.GameData.GameDataContainer.PlayerData.PlayerStats = packet.playerStats;
            TapjoyUnity.Tapjoy.SetUserID(packet.playerId.ToString());
            Scripts.GameData.GameDataContainer.PlayerData.PlayerId = packet.playerId;
            GameAnalyticsSDK.GameAnalytics.SetCustomId(packet.playerId.ToString());

            Scripts.GameData.GameDataContainer.PlayerData.ReceivedFbConnectBonus = packet.receivedFbConnectBonus;
            Scripts.GameData.GameDataContainer.PlayerData.PremiumCurrency = packet.premiumCurrency;
            Scripts.GameData.GameDataContainer.PlayerData.Name = packet.playerName;
            Scripts.GameData.GameDataContainer.PlayerData.TotalFriendReferrals = packet.referralRewardCnt;
            Scripts.GameData.GameDataContainer.IsTestUser = packet.testPlayer;
            Scripts.GameData.GameDataContainer.PlayerData.TotalOpenedFishBowls = packet.totalOpenedFishbowls;
            Scripts.GameData.GameDataContainer.PlayerData.TotalStarsCollected = packet.awards;

            UpdateCoins(packet.chips);
            // PremiumCurrency was already stored above; this call repeats the write and also
            // raises the premium-currency event.
            UpdatePremiumCurrency(packet.premiumCurrency);
            UpdateTrophies(packet.playerStats.trophies, false);

            // Ads are only ever switched off here; a packet with displayAds true leaves an earlier
            // disable in place.
            if(!packet.displayAds)
            {
                Debug.Log("Disabling ads via SM_PLAYER_INFO!");
                DisableAds();
            }

            OnPlayerInfoUpdated.Invoke();

            Singleton<EatMe.Analytics.AnalyticsService>.Instance.UpdateDimension01(EatMe.Analytics.DimensionRange.ToRangedString(packet.playerStats.gamesPlayed));
            Singleton<EatMe.Analytics.AnalyticsService>.Instance.UpdateDimension02(EatMe.Analytics.DimensionRange.ToRangedString(packet.playerStats.topOneCnt));

            // The name from the packet is shown first and then replaced by the profile's display
            // name, so OnPlayerInfoUpdated fires twice per packet.
            Singleton<Profile.ProfileService>.Instance.RequestProfileInfo(packet.playerId, (SM_PROFILE_RESPONSE profile) => 
            {
                Scripts.GameData.GameDataContainer.PlayerData.Name = profile.publicInfo.displayName;
                OnPlayerInfoUpdated.Invoke();
            });
        }

        public void SetName(string name)
        {
            // The local name and the event change at once, without waiting for any server reply.
            Scripts.GameData.GameDataContainer.PlayerData.Name = name;
            Server.INSTANCE.SendPacket(new CM_SET_PLAYER_NAME{name = name});
            OnPlayerInfoUpdated.Invoke ();
        }

		[PacketListener]
        void OnDisableAds(SM_HIDE_ADS packet)
        {
            Debug.Log("Disabling ads via SM_HIDE_ADS!");
            DisableAds();
        }

        void DisableAds()
        {
			Scripts.GameData.GameDataContainer.AdsEnabled = false;
        }

		[PacketListener]
		void OnCoinCountReceived (SM_CHIPS_UPDATED packet)
		{
			UpdateCoins(packet.chips);
		}

		[PacketListener]
		void OnPremiumCurrencyUpdated(SM_PREMIUM_CURRENCY_UPDATED packet)
		{
			UpdatePremiumCurrency(packet.premiumCurrency);
		}

        [PacketListener]
        void OnItemUpdated(SM_ITEM_INFO packet)
        {
            // Listeners run before the dictionary write, so GetItemCount still returns the old
            // count; for example it returns 3 while the amount argument is 5.
            if (OnPlayerItemPreUpdate != null)
                OnPlayerItemPreUpdate(packet.itemId, packet.amount);

            // The indexer adds the id if it is absent, so an item seen for the first time is
            // stored without a separate check.
            Scripts.GameData.GameDataContainer.PlayerData.Items[packet.itemId] = packet.amount;
            Singleton<EatMe.FishCollection.FishCollectionService>.Instance.ForceUpdateFishWithItem(packet.itemId);
        }

        public int GetItemCount(short itemId)
        {
            int itemCnt;
            // Unknown item ids count as 0, so EnoughItem for an unknown id succeeds only when
            // amount is 0 or less.
            if (Scripts.GameData.GameDataContainer.PlayerData.Items.TryGetValue(itemId, out itemCnt))
                return itemCnt;

            return 0;
        }

        public bool EnoughItem(short itemId, int amount)
        {
            return this.GetItemCount(itemId) >= amount;
        }

        public bool EnoughCoin(int coin)
        {
            return Scripts.GameData.GameDataContainer.PlayerData.coin >= coin;
        }

		private void UpdateCoins(long coins)
		{
			Scripts.GameData.GameDataContainer.PlayerData.coin = coins;
            OnPlayerCoinUpdated.Invoke ();
		}
		
		private void UpdatePremiumCurrency(long premiumCurrency)
		{
			Scripts.GameData.GameDataContainer.PlayerData.PremiumCurrency = premiumCurrency;
            OnPlayerPremiumCurrencyUpdated.Invoke();
		}
		
		public void UpdateTrophies(int trophies ,bool isTournment)
		{
			// Tournament trophy counts are dropped, with no write and no event.
			if(!isTournment){
				Scripts.GameData.GameDataContainer.PlayerData.PlayerStats.trophies = trophies;
				OnPlayerTrophiesUpdated.Invoke ();
			}
		}

        public bool EnoughPremiumCurrency(long premiumCurrenecy)
        {
			return Scripts.GameData.GameDataContainer.PlayerData.PremiumCurrency >= premiumCurrenecy;
        }

        public bool EnoughTickets(int ticketCostForEntry)
        {
            // Checks the item with id 30000.
            return EnoughItem(30000, ticketCostForEntry);
		}

		public void SetGamePlayedCount(int count)
		{
			Debug.LogWarningFormat("=== SetGamePlayedCount : {0} >>> {1}", Scripts.GameData.GameDataContainer.PlayerData.PlayerStats.gamesPlayed, count);
			Scripts.GameData.GameDataContainer.PlayerData.PlayerStats.gamesPlayed = count;
			OnPlayerInfoUpdated.Invoke ();
		}
		public void AddGamePlayedCount()
		{
			// Raises OnPlayerInfoUpdated through SetGamePlayedCount, as the new count does.
			SetGamePlayedCount (Scripts.GameData.GameDataContainer.PlayerData.PlayerStats.gamesPlayed + 1);
		}
	}
}
