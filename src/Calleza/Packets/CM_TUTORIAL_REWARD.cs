/*
 * Has no fields: both overrides only forward to MSPacket, so the payload is just the base class
 * data, the same shape as the other field-less MSPacket packets here.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class CM_TUTORIAL_REWARD : MSPacket
    {
        #region Packet
        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            base.WritePacketData(protocol, buffer, pf);
        }
        #endregion
    }
}
