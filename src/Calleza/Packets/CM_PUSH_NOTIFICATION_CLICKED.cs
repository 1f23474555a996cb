/*
 * Client packet that reports a tapped push notification. It carries the notification key and a
 * device type stored as a signed byte.
 */
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using Calleza.Enums;
using BranoVex.Network;

namespace Calleza.Packets
{
	public class CM_PUSH_NOTIFICATION_CLICKED : MSPacket
	{
		#region fields

		public string pnKey;
		public sbyte deviceType;

		#endregion

		#region constructor

		public CM_PUSH_NOTIFICATION_CLICKED()
		{
		}

		#endregion

		#region methods to and from data

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			pnKey = protocol.ReadString(buffer);
			deviceType = protocol.ReadSByte(buffer);

			base.ReadPacketData(protocol, buffer, pf);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			// This field order (key, then device type, then base data) must match ReadPacketData.
			protocol.WriteString(buffer, pnKey);
			protocol.WriteSByte(buffer, deviceType);

			base.WritePacketData(protocol, buffer, pf);
		}

		#endregion
	}
}
