// Stand-in for the game's auth and master server: an account's friends, friend requests, presence, the item it asks
// its friends for, the resources it holds to give, the friends it notified, and the packets built from them.
using System;
using System.Collections.Generic;
using System.Linq;
using Calleza.Packets;

namespace LocalServer
{
	public partial class Account
	{
		public readonly HashSet<long> Friends = new HashSet<long>();
		public readonly List<long> FriendRequests = new List<long>(); // the players who asked this one, oldest first
		public readonly Dictionary<long, DateTime> Notified = new Dictionary<long, DateTime>();
		public readonly Dictionary<short, short> Resources = new Dictionary<short, short>();
		public bool FriendsStarted;
		public bool Online;
		public bool InMatch;
		public string GooglePlayId = string.Empty;
		public bool AsksNewPlayers, InvitesNewFriends; // what the other players of GameData do
		public MasterSession Session; // the connection while online
		public short NeededItemId = -1;
		public sbyte NeededItemCurCount, NeededItemCount;

		public short ResourceCount(short itemId)
		{
			short count;
			return Resources.TryGetValue(itemId, out count) ? count : (short)0;
		}

		public SM_SELF_NEEDED_ITEM_INFO NeededItem()
		{
			return new SM_SELF_NEEDED_ITEM_INFO { neededItemId = NeededItemId, neededItemCurCount = NeededItemCurCount, neededItemReqCount = NeededItemCount };
		}

		public SM_OTHER_NEEDED_ITEM_INFO NeededItemOf()
		{
			return new SM_OTHER_NEEDED_ITEM_INFO { playerId = Id, neededItemId = NeededItemId, neededItemCurCount = NeededItemCurCount, neededItemReqCount = NeededItemCount };
		}

		public FriendDataBasePD FriendBase()
		{
			return new FriendDataBasePD { id = Id, facebookId = FacebookId ?? string.Empty, displayName = Name, online = Online };
		}

		public FriendPD Friend()
		{
			SM_PROFILE_RESPONSE profile = Profile();
			profile.publicInfo.neededItemId = NeededItemId;
			profile.publicInfo.neededItemCurCount = NeededItemCurCount;
			profile.publicInfo.neededItemCount = NeededItemCount;
			return new FriendPD
			{
				id = Id, facebookId = FacebookId ?? string.Empty, displayName = Name, online = Online, publicInfo = profile.publicInfo, stats = profile.stats,
				gameEndSecLeft = (short)(Online && InMatch ? GameData.FriendMatchSecLeft : -1)
			};
		}

		public PlayerStatusPD Status(string googlePlayId, string facebookId)
		{
			return new PlayerStatusPD { facebookId = facebookId, googlePlayId = googlePlayId, gameCenterId = string.Empty, playerId = Id, online = Online, stats = Profile().stats };
		}
	}
}
