/*
 * Carries one sbyte, slotId, as its full payload, read and written straight through the protocol;
 * CM_TUTORIAL_REWARD, by contrast, has no fields and carries only MSPacket data.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_TUTORIAL_REWARD : Packet
    {
        public sbyte slotId;
		
		#region Packet
        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            slotId = protocol.ReadSByte(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteSByte(buffer, slotId);
        }
        #endregion
    }
}
