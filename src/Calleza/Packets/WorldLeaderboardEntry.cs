/*
 * Carries one leaderboard row over the network and lets it serve as potential friend data.
 * ReadPacketData and WritePacketData handle the same three fields in the same order (name, points,
 * owner id), so the two methods must be changed together. Id exposes ownerId, and Activity is
 * always NONE.
 */
using EatMe.FriendList;
using Calleza.Enums;
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class WorldLeaderboardEntry : Packet, IPotentialFriendData
    {
        public string displayName;
        public short points;
        public long ownerId;

        public long Id
        {
            get { return ownerId; }
        }

        public string DisplayName
        {
            get { return displayName; }
        }

        public FriendActivity Activity
        {
            get { return FriendActivity.NONE; }
        }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            displayName = protocol.ReadString(buffer);
            points = protocol.ReadShort(buffer);
            ownerId = protocol.ReadLong(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteString(buffer, displayName);
            protocol.WriteShort(buffer, points);
            protocol.WriteLong(buffer, ownerId);
        }
    }
}
