/*
 * Serializes a player's public profile, made of ids, avatar, name, experience, level, chips and a
 * VIP flag, as eight fields in a fixed order on both paths. It extends Packet directly, so no
 * extra base data is added here.
 */
namespace Calleza.Packets
{
    using BranoVex.Network;
    using BranoVex.Network.Buffer;
    using BranoVex.Network.Packets;

    public class PublicPlayerInfoBasePD : Packet
    {
        public long uniqueId;
        public int avatarId;
        public string displayName;
        public long exp;
        public int level;
        public string facebookId;
        public long chips;
        public bool isVip;

        public PublicPlayerInfoBasePD() { }

        /// <summary>
        /// The read sequence is long, int, string, long, int, string, long, bool, and
        /// WritePacketData emits the same sequence; any change has to be made on both sides at the
        /// same position.
        /// </summary>
        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            this.uniqueId = protocol.ReadLong(buffer);
            this.avatarId = protocol.ReadInt(buffer);
            this.displayName = protocol.ReadString(buffer);
            // exp is a long while level is an int, so experience values above the Int32 range are
            // kept.
            this.exp = protocol.ReadLong(buffer);
            this.level = protocol.ReadInt(buffer);
            this.facebookId = protocol.ReadString(buffer);
            this.chips = protocol.ReadLong(buffer);
            // The VIP flag is the last field, so it is decoded only after every earlier field has
            // consumed its share of the buffer.
            this.isVip = protocol.ReadBool(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            protocol.WriteLong(buffer, this.uniqueId);
            protocol.WriteInt(buffer, this.avatarId);
            protocol.WriteString(buffer, this.displayName);
            protocol.WriteLong(buffer, this.exp);
            protocol.WriteInt(buffer, this.level);
            protocol.WriteString(buffer, this.facebookId);
            protocol.WriteLong(buffer, this.chips);
            protocol.WriteBool(buffer, this.isVip);
        }
    }
}
