/*
 * Carries a single string, friendName, as its whole payload; unlike the MSPacket packets, neither
 * override calls the base, so nothing is added beyond the string.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
	public class SM_FRIEND_JOINED : Packet
    {
		public string friendName;
		
		#region Packet
        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
			friendName = protocol.ReadString(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
			protocol.WriteString(buffer, friendName);
        }
        #endregion
    }
}
