// Stand-in for the game's auth and master server: friends. The friends list and presence, friend
// requests both ways, profiles of other players, notifying and inviting friends, the friend a player joins in a match
// (CM_PLAY_WITH_FRIEND starts it in the match's file), and gifts.
// Another player of GameData answers at once: it takes a request, gives an asked item every GameData.GiftEveryMs.
using System;
using System.Linq;
using System.Threading;
using BranoVex.Network.Packets;
using Calleza.Enums;
using Calleza.Packets;

namespace LocalServer
{
	public partial class MasterSession
	{
		private Timer giftTimer;

		private void LoginFriends()
		{
			account.Session = this;
			account.Online = true;
			if (!account.FriendsStarted)
			{
				account.FriendsStarted = true;
				account.FriendRequests.AddRange(server.OtherPlayers.Where(other => other.AsksNewPlayers).Select(other => other.Id));
			}
			Send(new SM_FRIEND_INFO { friendsList = account.Friends.Select(server.FindAccount).Where(f => f != null).Select(f => f.Friend()).ToArray(), firstPacket = true });
			Send(new SM_FRIEND_PENDING_REQUESTS { pendingRequests = account.FriendRequests.Select(server.FindAccount).Where(f => f != null).Select(f => f.FriendBase()).ToArray() });
			Send(account.NeededItem());
			foreach (var resource in account.Resources)
			{
				Send(new SM_ITEM_INFO { itemId = resource.Key, amount = resource.Value });
			}
			TellFriends(new SM_FRIEND_LOGGED_IN { friendId = account.Id });
			foreach (Account friend in account.Friends.Select(server.FindAccount).Where(f => f != null && f.InvitesNewFriends))
			{
				Send(new SM_INVITE_ONLINE { playerId = friend.Id, sameServer = true });
			}
			if (account.NeededItemId >= 0)
			{
				StartGifts();
			}
		}

		private void LogoutFriends()
		{
			giftTimer?.Dispose();
			if (account == null || account.Session != this)
			{
				return;
			}
			account.Session = null;
			account.Online = false;
			TellFriends(new SM_FRIEND_LOGGED_OUT { friendId = account.Id });
		}

		// The friends found among the social ids sent (the other players' Google Play and Facebook ids), with their presence.
		private void On(CM_PLAYERS_STATUS_EX packet)
		{
			string[] ids = packet.googlePlayUserIds ?? new string[0], fbIds = packet.facebookUserIds ?? new string[0];
			Send(new SM_PLAYERS_STATUS { statuses = server.OtherPlayers.Where(p => ids.Contains(p.GooglePlayId)).Select(p => p.Status(p.GooglePlayId, string.Empty))
				.Concat(server.OtherPlayers.Where(p => p.FacebookId != null && fbIds.Contains(p.FacebookId)).Select(p => p.Status(string.Empty, p.FacebookId))).ToArray() });
		}

		private void On(CM_SEND_FRIEND_INVITATION packet)
		{
			Account invited = server.FindAccount(packet.invitedId);
			if (invited == null || invited == account || account.Friends.Contains(invited.Id) || invited.FriendRequests.Contains(account.Id))
			{
				server.Log(name, "    friend request to " + packet.invitedId + " not taken");
			}
			else if (invited.Session == null && invited.Token == null || account.FriendRequests.Contains(invited.Id))
			{
				// another player of GameData (or one who asked first) takes the request at once
				account.FriendRequests.Remove(invited.Id);
				MakeFriends(account, invited);
				Send(new SM_NEW_FRIEND_DATA { friendData = invited.Friend() });
				invited.Session?.Send(new SM_NEW_FRIEND_DATA { friendData = account.Friend() });
				if (invited.InvitesNewFriends)
				{
					Send(new SM_INVITE_ONLINE { playerId = invited.Id, sameServer = true });
				}
			}
			else
			{
				invited.FriendRequests.Add(account.Id);
				invited.Session?.Send(new SM_FRIEND_INVITATION { inviterData = account.FriendBase() });
			}
		}

		private void On(CM_FRIEND_INVITATION_RESPONSE packet)
		{
			Account inviter = server.FindAccount(packet.inviterId);
			if (!account.FriendRequests.Remove(packet.inviterId) || inviter == null || !packet.accept)
			{
				return;
			}
			MakeFriends(account, inviter);
			Send(new SM_NEW_FRIEND_DATA { friendData = inviter.Friend() });
			inviter.Session?.Send(new SM_NEW_FRIEND_DATA { friendData = account.Friend() });
		}

		// A notification to offline friends: one a day each.
		private void On(CM_INVITE_OFFLINE packet)
		{
			foreach (long id in packet.friendsToInvite)
			{
				DateTime last;
				Account friend = server.FindAccount(id);
				if (friend == null || !account.Friends.Contains(id) || friend.Online || account.Notified.TryGetValue(id, out last) && GameServer.Now - last < GameData.NotifyAgainAfter)
				{
					server.Log(name, "    no notification to " + id);
					continue;
				}
				account.Notified[id] = GameServer.Now;
				server.Log(name, "    " + friend.Name + " notified");
			}
		}

		// Online friends asked into the player's next match: a player online gets the invitation in the top bar.
		private void On(CM_INVITE_ONLINE packet)
		{
			foreach (Account friend in packet.friendsToInvite.Where(account.Friends.Contains).Select(server.FindAccount).Where(f => f != null && f.Online))
			{
				server.Log(name, "    " + friend.Name + " invited to the next match");
				friend.Session?.Send(new SM_INVITE_ONLINE { playerId = account.Id, sameServer = true });
			}
		}

		// The friend online a CM_PLAY_WITH_FRIEND names, who then plays in the match (MasterSession.Match.cs); null if none.
		private Account FriendToJoin(long id)
		{
			Account friend = server.FindAccount(id);
			if (friend == null || !account.Friends.Contains(id) || !friend.Online)
			{
				server.Log(name, "    " + id + " is no friend online to join");
				return null;
			}
			server.Log(name, "    joins " + friend.Name);
			return friend;
		}

				// Invites sent through Facebook: coins for each, as the game settings say.
		private void On(CM_FB_INVITES_REQUEST packet)
		{
			int reward = packet.invitedFbFriendIds.Length * GameData.Settings().fbFriendInviteChipReward;
			account.Coins += reward;
			Send(new SM_FB_INVITE_RESPONSE { chipsReward = reward });
			Send(new SM_CHIPS_UPDATED { chips = account.Coins });
		}

		// A new request replaces the old one and what it had received; friends start giving.
		private void On(CM_SET_GIFT_NEEDED_ITEM packet)
		{
			account.NeededItemId = packet.itemId;
			account.NeededItemCurCount = 0;
			account.NeededItemCount = GameData.GiftRequestCount;
			Send(account.NeededItem());
			StartGifts();
		}

		private void On(CM_CLAIM_GIFT_ITEM packet)
		{
			if (account.NeededItemId < 0 || account.NeededItemCurCount == 0)
			{
				server.Log(name, "    no gift to claim");
				return;
			}
			short itemId = account.NeededItemId;
			account.Resources[itemId] = (short)(account.ResourceCount(itemId) + account.NeededItemCurCount);
			account.NeededItemId = -1;
			account.NeededItemCurCount = account.NeededItemCount = 0;
			Send(new SM_ITEM_INFO { itemId = itemId, amount = account.Resources[itemId] });
			Send(account.NeededItem());
		}

		private void On(CM_GIVE_GIFT packet)
		{
			Account friend = server.FindAccount(packet.playerId);
			bool valid = friend != null && account.Friends.Contains(friend.Id) && friend.NeededItemId == packet.itemId
				&& friend.NeededItemCurCount < friend.NeededItemCount && account.ResourceCount(packet.itemId) > 0;
			if (valid)
			{
				account.Resources[packet.itemId]--;
				friend.NeededItemCurCount++;
				Send(new SM_ITEM_INFO { itemId = packet.itemId, amount = account.Resources[packet.itemId] });
				friend.Session?.Send(friend.NeededItem());
			}
			Send(new SM_GIVE_GIFT_RESPONSE { playerId = packet.playerId, itemId = packet.itemId, result = valid ? GiftGiveResult.SUCCESS : GiftGiveResult.INVALID });
			if (valid)
			{
				Send(friend.NeededItemOf());
			}
		}

		// The player's friends that are other players of GameData give the asked item, one at a time, until it is full.
		private void StartGifts()
		{
			giftTimer?.Dispose();
			giftTimer = new Timer(state =>
			{
				lock (account)
				{
					bool givers = account.Friends.Select(server.FindAccount).Any(f => f != null && f.Token == null);
					if (account.NeededItemId < 0 || account.NeededItemCurCount >= account.NeededItemCount || !givers)
					{
						return;
					}
					account.NeededItemCurCount++;
					Send(account.NeededItem());
				}
			}, null, GameData.GiftEveryMs, GameData.GiftEveryMs);
		}

		private static void MakeFriends(Account one, Account other)
		{
			one.Friends.Add(other.Id);
			other.Friends.Add(one.Id);
		}

		private void TellFriends(Packet packet)
		{
			foreach (Account friend in account.Friends.Select(server.FindAccount).Where(f => f != null))
			{
				friend.Session?.Send(packet);
			}
		}
	}
}
