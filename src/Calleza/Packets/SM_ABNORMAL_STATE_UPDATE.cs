/*
 * Carries a short EaterId plus two AbnormalStateType lists, held as newStates and removedStates,
 * each sent as a short count followed by its entries.
 */
using Calleza.Enums;
using BranoVex.Network;
using BranoVex;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
namespace Calleza.Packets
{
	public class SM_ABNORMAL_STATE_UPDATE : Packet
	{
		public short EaterId;
		public AbnormalStateType[] newStates;
		public AbnormalStateType[] removedStates;
		public SM_ABNORMAL_STATE_UPDATE () : base()
		{
		}
		/// <summary>
		/// Entries are decoded through protocol.ReadEnum with the enum type, while each count comes
		/// straight from buffer.getShort.
		/// </summary>
		protected override void ReadPacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.EaterId = protocol.ReadShort (buffer);
			this.newStates = new AbnormalStateType[buffer.getShort ()];
			for (int i = 0; i < this.newStates.Length; i++) {
				this.newStates [i] = (AbnormalStateType)protocol.ReadEnum (buffer, typeof(AbnormalStateType));
			}
			this.removedStates = new AbnormalStateType[buffer.getShort ()];
			for (int i = 0; i < this.removedStates.Length; i++) {
				this.removedStates [i] = (AbnormalStateType)protocol.ReadEnum (buffer, typeof(AbnormalStateType));
			}
		}
		/// <summary>
		/// Each state goes out as one byte through an enum-to-byte cast, so what ReadEnum consumes
		/// must stay in step with that byte for the layout to line up; both arrays must be
		/// non-null.
		/// </summary>
		protected override void WritePacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteShort (buffer, this.EaterId);
			protocol.WriteShort (buffer, this.newStates.Length);
			for (int i = 0; i < this.newStates.Length; i++) {
				protocol.WriteByte (buffer, (byte)this.newStates [i]);
			}
			protocol.WriteShort (buffer, this.removedStates.Length);
			for (int i = 0; i < this.removedStates.Length; i++) {
				protocol.WriteByte (buffer, (byte)this.removedStates [i]);
			}
		}
	}
}
