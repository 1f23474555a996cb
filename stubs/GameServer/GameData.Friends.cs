// Stand-in for the game's auth and master server: the other players the friends' jobs meet (found by id, friends or
// not, online or not, each asking for an item or not) and the friends' settings, short so a run sees them end.
using System;
using System.Linq;
using Calleza.Packets;

namespace LocalServer
{
	public static partial class GameData
	{
		public const long LeoId = 2001, MiaId = 2002, ZoeId = 2003;
		// A resource (item 1001, common): friends ask for it and give it.
		public const short GiftItemId = 10010;
		public const sbyte GiftRequestCount = 3;
		// A friend gives one asked item this often; a notified friend can be notified again after this long.
		public const int GiftEveryMs = 300;
		public static readonly TimeSpan NotifyAgainAfter = TimeSpan.FromHours(24);
		// A friend in a match is always this far from its end (the client lets a player join until 100 s before it).
		public const int FriendMatchSecLeft = 600;

		// The starter fish's last evolution also needs the resource friends give (so a player may ask for it).
		static SM_ITEM_INFO[] WithGiftItem(int evolution, SM_ITEM_INFO[] costs)
		{
			return evolution < 2 ? costs : costs.Concat(new[] { new SM_ITEM_INFO { itemId = GiftItemId, amount = GiftRequestCount } }).ToArray();
		}

		// Leo is offline, asks every new player to be friends and is the Facebook stand-in's friend who plays; Mia is in the
		// lobby, asks for the resource and invites a new friend to a game; Zoe is in a match; then the boards' players.
		// Each takes a friend request at once.
		public static Account[] OtherPlayers(DateTime now)
		{
			return new[]
			{
				Other(LeoId, "Leo", now, false, -1, 0, "g-leo", account => { account.AsksNewPlayers = true; account.FacebookId = "fb-leo"; }),
				Other(MiaId, "Mia", now, true, GiftItemId, 1, "g-mia", account => account.InvitesNewFriends = true),
				Other(ZoeId, "Zoe", now, true, -1, 0, "g-zoe", account => account.InMatch = true)
			}.Concat(Array.ConvertAll(Rivals, rival => rival.Player(now))).ToArray();
		}

		static Account Other(long id, string name, DateTime now, bool online, short neededItem, sbyte given, string googlePlayId, Action<Account> role)
		{
			Account account = new Account(id, now) { Name = name, Online = online, GooglePlayId = googlePlayId, NeededItemId = neededItem };
			if (neededItem >= 0)
			{
				account.NeededItemCount = GiftRequestCount;
				account.NeededItemCurCount = given;
			}
			role(account);
			return account;
		}
	}
}
