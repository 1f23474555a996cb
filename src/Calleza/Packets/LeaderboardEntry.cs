/*
 * Carries one leaderboard row as a network packet and exposes it to the trophy leaderboard UI
 * through the interface properties. ReadPacketData and WritePacketData handle the same five fields
 * in the same order, so both must change together or the reader falls out of step with the buffer.
 * Rank, ShowStars and RankDiff are plain settable properties that serialization never touches.
 */
using EatMe.Scripts.GameData;
using EatMe.Trophy;
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
	public class LeaderboardEntry : Packet, ITrophyLeadboardPlayerData
	{
		public long playerId;
		public string facebookId;
		public string displayName;
		public long points;
		/// <summary>
		/// One value does double duty: exactly 1 turns on ShowBadge, and the same number is
		/// returned as the Stars count.
		/// </summary>
		public sbyte specialState;

		public string PlayerName {
			get {
				return displayName;
			}
		}

		public long Trophy {
			get {
				return points;
			}
		}

		public int Rank
		{
			get;
			set;
		}

		public long PlayerId {
			get {
				return playerId;
			}
		}

		public bool IsMyPlayer 
		{
			get {
				return PlayerId == GameDataContainer.PlayerData.PlayerId;			
			}
		}

		public bool ShowBadge
		{
			get {
				return specialState == 1;
			}
		}


		public bool ShowStars {
			get;
			set;
		}

		public int Stars
		{
			get {
				return specialState;
			}
		}

		public int RankDiff {
			get;
			set;
		}

		protected override void ReadPacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			playerId = protocol.ReadLong (buffer);
			facebookId = protocol.ReadString (buffer);
			displayName = protocol.ReadString (buffer);
			points = protocol.ReadLong (buffer);
			specialState = protocol.ReadSByte (buffer);
			
		}

		protected override void WritePacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteLong (buffer, playerId);
			protocol.WriteString (buffer, facebookId);
			protocol.WriteString (buffer, displayName);
			protocol.WriteLong (buffer, points);
			protocol.WriteSByte (buffer, specialState);
		}
	}
}
