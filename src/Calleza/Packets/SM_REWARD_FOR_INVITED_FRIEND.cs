/*
 * Server notice of a reward earned through an invited friend. It carries the friend's name, the
 * facebookId string and an int reward.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using Calleza.Enums;

namespace Calleza.Packets
{
	public class SM_REWARD_FOR_INVITED_FRIEND : Packet
	{
		#region fields

		public string name;
		public string facebookId;
		public int reward;

		#endregion

		#region constructor

		public SM_REWARD_FOR_INVITED_FRIEND()
		{
		}

		#endregion

		#region methods to and from data

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			// The order is name, facebookId, then reward, and WritePacketData mirrors it exactly.
			name = protocol.ReadString(buffer);
			facebookId = protocol.ReadString(buffer);
			reward = protocol.ReadInt(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteString(buffer, name);
			protocol.WriteString(buffer, facebookId);
			protocol.WriteInt(buffer, reward);
		}

		#endregion
	}
}
