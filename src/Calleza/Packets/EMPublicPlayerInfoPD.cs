/*
 * Extends the public player info base with selectedFish, a variable-length collectedFishes list,
 * fishSkinId, a needed-item triple and karma, all placed before the base class data. The list goes
 * out as a short count followed by that many sbytes, so the reader sizes the array from the count
 * before filling it. Read and write walk the fields in the same order, so a change to one side
 * must be made on the other as well.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
 	public class EMPublicPlayerInfoPD : PublicPlayerInfoBasePD
    {
		public sbyte selectedFish;
		public sbyte[] collectedFishes;
        public sbyte fishSkinId;
        public short neededItemId;
        public sbyte neededItemCurCount;
        public sbyte neededItemCount;
		public int karma;

        #region Packet
        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            selectedFish = protocol.ReadSByte(buffer);
			// Example: a count of 3 allocates three slots, the loop then reads three sbytes, and
			// reading resumes at fishSkinId.
			collectedFishes = new sbyte[buffer.getShort()];
			for(int i = 0; i < collectedFishes.Length; i++)
			{
				collectedFishes[i] = protocol.ReadSByte(buffer);
			}
            fishSkinId = protocol.ReadSByte(buffer);
            neededItemId = protocol.ReadShort(buffer);
            neededItemCurCount = protocol.ReadSByte(buffer);
            neededItemCount = protocol.ReadSByte(buffer);
			karma = protocol.ReadInt(buffer);
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteSByte(buffer, selectedFish);
			// collectedFishes must be non-null here because its Length is read; an empty array
			// writes a count of 0 and no elements.
			protocol.WriteShort(buffer, collectedFishes.Length);
			for(int i = 0; i < collectedFishes.Length; i++)
			{
				protocol.WriteSByte(buffer, collectedFishes[i]);
			}
            protocol.WriteSByte(buffer, fishSkinId);
            protocol.WriteShort(buffer, neededItemId);
            protocol.WriteSByte(buffer, neededItemCurCount);
            protocol.WriteSByte(buffer, neededItemCount);
			protocol.WriteInt(buffer, karma);
            base.WritePacketData(protocol, buffer, pf);
        }
        #endregion
    }
}
