#if !UNITY_EDITOR || UNITY_TVOS

using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
using BranoVex.Network;

namespace Calleza.Packets
{
	public class FishData : Packet
	{
		// various
		public float speed;

		public float turningSpeed;

		public float splitDistance;

		public short evolutionFoodCost;

		public short maxFoodCount;

		public short respawnFoodCount;

		public sbyte soundFxLvl;

		public short respawnTime;


		//skill
		public SM_SKILL_INFO skill;


		public FishData()
		{
		}

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			speed = protocol.ReadFloat(buffer);
			turningSpeed = protocol.ReadFloat(buffer);
			splitDistance = protocol.ReadFloat(buffer);
			evolutionFoodCost = protocol.ReadShort(buffer);
			maxFoodCount = protocol.ReadShort(buffer);
			respawnFoodCount = protocol.ReadShort(buffer);
			soundFxLvl = protocol.ReadSByte(buffer);
			respawnTime = protocol.ReadShort(buffer);

			short skillSize = protocol.ReadShort(buffer);
			{
				int skillStart = buffer.Position;
				skill = (SM_SKILL_INFO)pf.CreatePacket(buffer, null);
				buffer.position(skillStart + skillSize);
			}
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteFloat(buffer, speed);
			protocol.WriteFloat(buffer, turningSpeed);
			protocol.WriteFloat(buffer, splitDistance);
			protocol.WriteShort(buffer, evolutionFoodCost);
			protocol.WriteShort(buffer, maxFoodCount);
			protocol.WriteShort(buffer, respawnFoodCount);
			protocol.WriteSByte(buffer, soundFxLvl);
			protocol.WriteShort(buffer, respawnTime);
			int lengthPosition = buffer.Position;
			protocol.WriteShort(buffer, 0);
			int bodyStart = buffer.Position;
			skill.SetPacketId(pf.GetPacketId(skill));
			skill.WritePacketBody(protocol, buffer, pf);
			int endPosition = buffer.Position;
			buffer.position(lengthPosition);
			protocol.WriteShort(buffer, endPosition - bodyStart);
			buffer.position(endPosition);
			
		}
	}
}
#endif
