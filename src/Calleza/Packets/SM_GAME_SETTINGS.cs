/*
 * Server message holding 28 settings values of three kinds: bools, floats and ints. ReadPacketData
 * and WritePacketData walk the same fields in the same order with matching types. The stream has
 * no field tags or count, so position alone identifies each value. Any field that is added,
 * removed or retyped must change both methods at the same index, and both ends of the connection
 * must agree, or every later value shifts and is misread.
 */
using BranoVex.Network;
using BranoVex;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
namespace Calleza.Packets
{
	public class SM_GAME_SETTINGS : Packet
	{
		/// <summary>
		/// These public fields are set only by ReadPacketData or by the sender. Until then they
		/// hold the C# defaults: false, 0 and 0f.
		/// </summary>
		public bool DefaultAlwaysMove;
		public bool DefaultShowButtons;
		public bool DefaultControlsJoystick;
		public float DefaultMusicVol;
		public float DefaultSoundVol;
		public int ShowAddEventIntervalSec;
		public int PoorConnectionMs;
		public int MinScoreToShowBanner;
		public bool RespawnByVideoAds;
		public bool ContinueUseNoButton;
		public int FBConnectBonus;
		public float OpenFishBowlPerMinuteCost;
		public int referralLimit;
		public int continueCountdownSec;
		public int fbFriendsLimit;
		public int fbFriendInviteChipReward;
		public int coinsForWatchingVideo;
		public int shellsForWatchingVideo;
		public bool DefaultControlsFixedJoystick;
		public int fbFriendInvitePremiumReward;
		public int referralsChipLimitReward;
		public int referralsPremiumLimitReward;
		public bool pooTutorialOn;
		public float ClaimFishPerMinuteCost;
		public int noFriendsPopupChance;
		public int friendsPopupChance;
		public int maxTournamentTickets;
		public int watchingVideoDailyLimit;
		public SM_GAME_SETTINGS () : base()
		{
		}
		/// <summary>
		/// The order here is the wire order: three bools, two floats, three ints, two bools, an
		/// int, a float, six ints, a bool, three ints, a bool, a float and four ints.
		/// </summary>
		protected override void ReadPacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.DefaultAlwaysMove = protocol.ReadBool (buffer);
			this.DefaultShowButtons = protocol.ReadBool (buffer);
			this.DefaultControlsJoystick = protocol.ReadBool (buffer);
			this.DefaultMusicVol = protocol.ReadFloat (buffer);
			this.DefaultSoundVol = protocol.ReadFloat (buffer);
			this.ShowAddEventIntervalSec = protocol.ReadInt (buffer);
			this.PoorConnectionMs = protocol.ReadInt (buffer);
			this.MinScoreToShowBanner = protocol.ReadInt (buffer);
			this.RespawnByVideoAds = protocol.ReadBool (buffer);
			this.ContinueUseNoButton = protocol.ReadBool (buffer);
			this.FBConnectBonus = protocol.ReadInt (buffer);
			this.OpenFishBowlPerMinuteCost = protocol.ReadFloat (buffer);
			this.referralLimit = protocol.ReadInt (buffer);
			this.continueCountdownSec = protocol.ReadInt (buffer);
			this.fbFriendsLimit = protocol.ReadInt (buffer);
			this.fbFriendInviteChipReward = protocol.ReadInt (buffer);
			this.coinsForWatchingVideo = protocol.ReadInt (buffer);
			this.shellsForWatchingVideo = protocol.ReadInt (buffer);
			// This bool sits between int fields rather than beside the earlier bools. Moving it to
			// group it with them would shift every later field on the wire.
			this.DefaultControlsFixedJoystick = protocol.ReadBool (buffer);
			this.fbFriendInvitePremiumReward = protocol.ReadInt (buffer);
			this.referralsChipLimitReward = protocol.ReadInt (buffer);
			this.referralsPremiumLimitReward = protocol.ReadInt (buffer);
			this.pooTutorialOn = protocol.ReadBool (buffer);
			this.ClaimFishPerMinuteCost = protocol.ReadFloat (buffer);
			this.noFriendsPopupChance = protocol.ReadInt (buffer);
			this.friendsPopupChance = protocol.ReadInt (buffer);
			this.maxTournamentTickets = protocol.ReadInt (buffer);
			this.watchingVideoDailyLimit = protocol.ReadInt (buffer);
		}
		/// <summary>
		/// Writes in exactly the read order. Swapping two fields of the same type here would still
		/// parse, but each value would land in the wrong field on the other side.
		/// </summary>
		protected override void WritePacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteBool (buffer, this.DefaultAlwaysMove);
			protocol.WriteBool (buffer, this.DefaultShowButtons);
			protocol.WriteBool (buffer, this.DefaultControlsJoystick);
			protocol.WriteFloat (buffer, this.DefaultMusicVol);
			protocol.WriteFloat (buffer, this.DefaultSoundVol);
			protocol.WriteInt (buffer, this.ShowAddEventIntervalSec);
			protocol.WriteInt (buffer, this.PoorConnectionMs);
			protocol.WriteInt (buffer, this.MinScoreToShowBanner);
			protocol.WriteBool (buffer, this.RespawnByVideoAds);
			protocol.WriteBool (buffer, this.ContinueUseNoButton);
			protocol.WriteInt (buffer, this.FBConnectBonus);
			protocol.WriteFloat (buffer, this.OpenFishBowlPerMinuteCost);
			protocol.WriteInt (buffer, this.referralLimit);
			protocol.WriteInt (buffer, this.continueCountdownSec);
			protocol.WriteInt (buffer, this.fbFriendsLimit);
			protocol.WriteInt (buffer, this.fbFriendInviteChipReward);
			protocol.WriteInt (buffer, this.coinsForWatchingVideo);
			protocol.WriteInt (buffer, this.shellsForWatchingVideo);
			protocol.WriteBool (buffer, this.DefaultControlsFixedJoystick);
			protocol.WriteInt (buffer, this.fbFriendInvitePremiumReward);
			protocol.WriteInt (buffer, this.referralsChipLimitReward);
			protocol.WriteInt (buffer, this.referralsPremiumLimitReward);
			protocol.WriteBool (buffer, this.pooTutorialOn);
			protocol.WriteFloat (buffer, this.ClaimFishPerMinuteCost);
			protocol.WriteInt (buffer, this.noFriendsPopupChance);
			protocol.WriteInt (buffer, this.friendsPopupChance);
			protocol.WriteInt (buffer, this.maxTournamentTickets);
			protocol.WriteInt (buffer, this.watchingVideoDailyLimit);
		}
	}
}
