/*
 * Serializes a player's status: three account id strings, the player id, an online flag and a
 * nested stats packet. The stats packet is framed by a 16-bit length so it can be skipped exactly.
 * Both methods keep the same field order, and the write side goes back to patch the length after
 * writing the body.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class PlayerStatusPD : Packet
    {
         public string facebookId;
        public string googlePlayId;
        public string gameCenterId;

        public long playerId;
        public bool online;
        public EatMePlayerStatsPD stats;

        #region Packet
        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            facebookId = protocol.ReadString(buffer);
            googlePlayId = protocol.ReadString(buffer);
            gameCenterId = protocol.ReadString(buffer);

            playerId = protocol.ReadLong(buffer);
            online = protocol.ReadBool(buffer);
            // Byte length of the stats body that follows; it is used only to place the read
            // position after stats, not to limit what the factory reads.
            int size = protocol.ReadShort(buffer);
		    int beforeStats = buffer.Position;
            stats = (EatMePlayerStatsPD) pf.CreatePacket(buffer, null);
		    // Reading resumes at the start of the stats body plus its length, even if CreatePacket
		    // read fewer bytes; for example, beforeStats 50 and size 18 give 68.
		    buffer.position(beforeStats + size);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteString(buffer, facebookId);
            protocol.WriteString(buffer, googlePlayId);
            protocol.WriteString(buffer, gameCenterId);

            protocol.WriteLong(buffer, playerId);
            protocol.WriteBool(buffer, online);
		    int lengthPosition = buffer.Position;
		    protocol.WriteShort(buffer, 0);
		    int bodyStart = buffer.Position;
		    // Stamps stats with the id the factory maps to its type before writing the body.
		    stats.SetPacketId(pf.GetPacketId(stats));
		    stats.WritePacketBody(protocol, buffer, pf);
		    int endPosition = buffer.Position;
		    buffer.position(lengthPosition);
		    // The length covers only the stats body, not the two-byte prefix, which matches how
		    // the reader adds size to the position just after the prefix.
		    protocol.WriteShort(buffer, endPosition - bodyStart);
		    buffer.position(endPosition);
        }      
        #endregion
     }
}
