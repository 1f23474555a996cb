/*
 * Server message describing one skill level: its id and level, name and description text, type,
 * food cost with a modifier, cooldown, and two stat type/value slots. Read and write walk the
 * fields in the same order, with the three enum fields written as single bytes. GetStatValue looks
 * a stat up across the two slots.
 */
using Calleza.Enums;
using BranoVex.Network;
using BranoVex;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
namespace Calleza.Packets
{
	public class SM_SKILL_INFO : Packet
	{
		public short skillId;
		public sbyte skillLvl;
		public string name;
		public string description;
		public SkillType skillType;
		public short foodCost;
		public float foodCostMod;
		public int cooldownMs;
		public SkillStatType statType;
		public float statValue;
		public SkillStatType statType2;
		public float statValue2;
		public SM_SKILL_INFO () : base()
		{
		}
		protected override void ReadPacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.skillId = protocol.ReadShort (buffer);
			this.skillLvl = protocol.ReadSByte (buffer);
			this.name = protocol.ReadString (buffer);
			this.description = protocol.ReadString (buffer);
			this.skillType = (SkillType)protocol.ReadEnum (buffer, typeof(SkillType));
			this.foodCost = protocol.ReadShort (buffer);
			this.foodCostMod = protocol.ReadFloat (buffer);
			this.cooldownMs = protocol.ReadInt (buffer);
			this.statType = (SkillStatType)protocol.ReadEnum (buffer, typeof(SkillStatType));
			this.statValue = protocol.ReadFloat (buffer);
			this.statType2 = (SkillStatType)protocol.ReadEnum (buffer, typeof(SkillStatType));
			this.statValue2 = protocol.ReadFloat (buffer);
		}
		protected override void WritePacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteShort (buffer, this.skillId);
			protocol.WriteSByte (buffer, this.skillLvl);
			protocol.WriteString (buffer, this.name);
			protocol.WriteString (buffer, this.description);
			protocol.WriteByte (buffer, (byte)this.skillType);
			protocol.WriteShort (buffer, this.foodCost);
			protocol.WriteFloat (buffer, this.foodCostMod);
			protocol.WriteInt (buffer, this.cooldownMs);
			// Both stat slots are always written, so an unused slot still takes up its type byte
			// and its float on the wire.
			protocol.WriteByte (buffer, (byte)this.statType);
			protocol.WriteFloat (buffer, this.statValue);
			protocol.WriteByte (buffer, (byte)this.statType2);
			protocol.WriteFloat (buffer, this.statValue2);
		}
		/// <summary>
		/// Checks statType before statType2, so if both slots hold the same type, statValue wins. A
		/// type found in neither slot gives 0f, which callers cannot tell apart from a stored zero.
		/// </summary>
		public float GetStatValue(SkillStatType type)
		{
			if (this.statType == type)
			{
				return this.statValue;
			}
			if (this.statType2 == type)
			{
				return this.statValue2;
			}
			return 0f;
		}
	}
}
