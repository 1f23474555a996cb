#if !UNITY_EDITOR || UNITY_TVOS

using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
using BranoVex.Network;

using Calleza.Enums;

namespace Calleza.Packets
{
	public class FriendPD : FriendDataBasePD
	{
        public EMPublicPlayerInfoPD publicInfo;
		public EatMePlayerStatsPD stats;
		public FriendActivity activity;
		public short gameEndSecLeft;

		public FriendPD()
		{
		}

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			int packetSize = protocol.ReadShort(buffer);
			{
                int readerIndex = buffer.Position;
                publicInfo = (EMPublicPlayerInfoPD)pf.CreatePacket(buffer, null);
                buffer.position(readerIndex + packetSize);
            }

            packetSize = protocol.ReadShort(buffer);
            {
				int readerIndex = buffer.Position;
                stats = (EatMePlayerStatsPD)pf.CreatePacket(buffer, null);
				buffer.position(readerIndex + packetSize);
			}

			activity = (FriendActivity)protocol.ReadEnum(buffer, typeof(FriendActivity));

            gameEndSecLeft = protocol.ReadShort(buffer);
            base.ReadPacketData(protocol, buffer, pf);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			int sizeIndex = buffer.Position;
			protocol.WriteShort(buffer, 0);
			int bodyStart = buffer.Position;
            publicInfo.SetPacketId(pf.GetPacketId(publicInfo));
            publicInfo.WritePacketBody(protocol, buffer, pf);
			int bodyEnd = buffer.Position;
			buffer.position(sizeIndex);
			protocol.WriteShort(buffer, bodyEnd - bodyStart);
			buffer.position(bodyEnd);
            
			sizeIndex = buffer.Position;
            protocol.WriteShort(buffer, 0);
			bodyStart = buffer.Position;
			stats.SetPacketId(pf.GetPacketId(stats));
			stats.WritePacketBody(protocol, buffer, pf);
			bodyEnd = buffer.Position;
			buffer.position(sizeIndex);
			protocol.WriteShort(buffer, bodyEnd - bodyStart);
			buffer.position(bodyEnd);

			protocol.WriteByte(buffer, (byte)activity);

            protocol.WriteShort(buffer, gameEndSecLeft);
            base.WritePacketData(protocol, buffer, pf);
		}


	}
}
#endif
