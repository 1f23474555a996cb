/*
 * Base skill-cast message holding a frame range, a caster and a skill type. The area, toggle and
 * active subclasses extend it by writing their own fields first. effectTimeInSec turns the frame
 * span into seconds using the world frame duration.
 */
using EatMe.Scripts.GameData;
using Calleza.Enums;
using BranoVex.Network;
using BranoVex;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
namespace Calleza.Packets
{
	public class SM_SKILL_CAST : Packet
	{
		public int frameId;
		public int endFrameId;
		public short casterId;
		public SkillType type;
		public SM_SKILL_CAST () : base()
		{
		}
		protected override void ReadPacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.frameId = protocol.ReadInt (buffer);
			this.endFrameId = protocol.ReadInt (buffer);
			this.casterId = protocol.ReadShort (buffer);
			this.type = (SkillType)protocol.ReadEnum (buffer, typeof(SkillType));
		}
		protected override void WritePacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteInt (buffer, this.frameId);
			protocol.WriteInt (buffer, this.endFrameId);
			protocol.WriteShort (buffer, this.casterId);
			protocol.WriteByte (buffer, (byte)this.type);
		}

		/// <summary>
		/// Example: frameId 100, endFrameId 160 and a FrameDuration of 50 give 60 × 50 / 1000 = 3
		/// seconds. An end frame before the start frame yields a negative time.
		/// </summary>
		public float effectTimeInSec {
			get {
				return (float)(this.endFrameId - this.frameId) * GameDataContainer.WorldData.FrameDuration / 1000f;
			}
		}
	}
}
