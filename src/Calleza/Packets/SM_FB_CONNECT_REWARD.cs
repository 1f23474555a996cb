/*
 * Derives directly from Packet and overrides both methods with empty bodies that make no base
 * call, so nothing is read or written and its payload is empty.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
	public class SM_FB_CONNECT_REWARD : Packet
    {
        #region Packet
        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
                }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
                }
        #endregion
    }
}
