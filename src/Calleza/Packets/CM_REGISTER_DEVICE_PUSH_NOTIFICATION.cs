/*
 * Client packet that sends the device's push notification registration id as one string, placed
 * ahead of the MSPacket base data.
 */
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using Calleza.Enums;
using BranoVex.Network;

namespace Calleza.Packets
{
	public class CM_REGISTER_DEVICE_PUSH_NOTIFICATION : MSPacket
	{
		#region field

		public string pushNotificationRegId;

		#endregion

		#region constructor

		public CM_REGISTER_DEVICE_PUSH_NOTIFICATION()
		{
		}

		#endregion

		#region methods to and from data

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			pushNotificationRegId = protocol.ReadString(buffer);
			base.ReadPacketData(protocol, buffer, pf);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			// Reading mirrors this order: the string comes first, then the base data.
			protocol.WriteString(buffer, pushNotificationRegId);
			base.WritePacketData(protocol, buffer, pf);
		}

		#endregion
	}
}
