/*
 * Holds one game invitation: the sender's player id, their display name and the time it expires,
 * each set once by the constructor.
 */
using System;

namespace EatMe.FriendList
{
	public class GameInvitation
	{
		public readonly long PlayerId;
		public readonly string DisplayName;
		public readonly DateTime InvitationExpireTime;

		public GameInvitation (long playerId, string displayName, DateTime invitationExpireTime)
		{
			PlayerId = playerId;
			DisplayName = displayName;
			InvitationExpireTime = invitationExpireTime;
		}
    }
}
