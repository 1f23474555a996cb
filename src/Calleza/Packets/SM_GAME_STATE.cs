/*
 * Sends a single GameState value, cast to one byte on write and rebuilt on read through ReadEnum
 * with typeof(GameState).
 */
namespace Calleza.Packets
{
    using Calleza.Enums;
    using BranoVex.Network;
    using BranoVex.Network.Buffer;
    using BranoVex.Network.Packets;

    public class SM_GAME_STATE : Packet
    {
        public GameState gameState;

        public SM_GAME_STATE() { }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            this.gameState = (GameState) protocol.ReadEnum(buffer, typeof (GameState));
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            // The byte cast keeps GameState values unchanged only within 0..255.
            protocol.WriteByte(buffer, (byte) this.gameState);
        }
    }
}
