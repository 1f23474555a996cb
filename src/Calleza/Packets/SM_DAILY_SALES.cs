using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
	public class SM_DAILY_SALES : Packet
	{
		public DailySaleData[] dailySales;

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			dailySales = new DailySaleData[buffer.getShort()];
			for (int i = 0; i < dailySales.Length; i++)
			{
				int size = protocol.ReadShort(buffer);
				int end = buffer.Position + size;
				dailySales[i] = (DailySaleData)pf.CreatePacket(buffer, null);
				buffer.position(end);
			}
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteShort(buffer, dailySales.Length);
			for (int i = 0; i < dailySales.Length; i++)
			{
				int sizePosition = buffer.Position;
				int lengthPosition = buffer.Position;
				protocol.WriteShort(buffer, 0);
				int bodyStart = buffer.Position;
				dailySales[i].SetPacketId(pf.GetPacketId(dailySales[i]));
				dailySales[i].WritePacketBody(protocol, buffer, pf);
				int endPosition = buffer.Position;
				buffer.position(lengthPosition);
				protocol.WriteShort(buffer, endPosition - bodyStart);
				buffer.position(endPosition);
				int end = buffer.Position;
				buffer.position(sizePosition);
				protocol.WriteShort(buffer, end - sizePosition - 2);
				buffer.position(end);
			}
		}
	}
}
