/*
 * Serializes one string, name, ahead of the MSPacket base data; reading follows the write order,
 * so the string is consumed before the base fields.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class CM_SET_PLAYER_NAME : MSPacket
    {
        public string name;

        #region Packet
        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            name = protocol.ReadString(buffer);
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // How the string is encoded, including a null name, is left entirely to the protocol's
            // WriteString.
            protocol.WriteString(buffer, name);
            base.WritePacketData(protocol, buffer, pf);
        }
        #endregion
    }
}
