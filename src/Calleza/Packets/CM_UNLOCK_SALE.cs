/*
 * Client packet that sends an unlock code as a single string, written before the MSPacket base
 * data.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using Calleza.Enums;

namespace Calleza.Packets
{
	public class CM_UNLOCK_SALE : MSPacket
	{
		#region fields

		public string unlockCode;

		#endregion

		#region constructor

		public CM_UNLOCK_SALE()
		{
		}

		#endregion

		#region methods to and from data

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			// Must read the code before calling the base, to match the order in WritePacketData.
			unlockCode = protocol.ReadString(buffer);
			base.ReadPacketData(protocol, buffer, pf);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteString(buffer, unlockCode);
			base.WritePacketData(protocol, buffer, pf);
		}
		#endregion
	}
}
