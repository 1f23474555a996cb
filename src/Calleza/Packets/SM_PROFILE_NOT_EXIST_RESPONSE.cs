/*
 * Returns one long uniqueId and nothing else; its field has the same type and name as in
 * CM_PROFILE_REQUEST, but the packet carries no MSPacket base data.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_PROFILE_NOT_EXIST_RESPONSE : Packet
    {
		public long uniqueId;
		
		#region Packet
        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
			uniqueId = protocol.ReadLong(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
			protocol.WriteLong(buffer, uniqueId);
        }
        #endregion
    }
}
