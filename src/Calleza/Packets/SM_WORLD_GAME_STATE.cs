/*
 * Carries a game type, end and start frames and a late bonus as one packet. Read and write handle
 * the fields in one shared order, which fixes the wire layout.
 */
using BranoVex.Network;
using Calleza.Enums;
using UnityEngine;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;


namespace  Calleza.Packets {
	public class
		SM_WORLD_GAME_STATE : BranoVex.Network.Packets.Packet {
			public GameType gameType;
			public int gameEndFrame;
			public int gameStartFrame;
			public short lateBonus;
			public
			SM_WORLD_GAME_STATE(
				)
			{
			}

			protected override void
				ReadPacketData(
					IProtocol protocol,
					ByteBuffer buffer,
					IPacketFactory pf
				)
			{
				gameType = (GameType) protocol.ReadEnum(buffer, typeof(GameType));
				gameEndFrame = protocol.ReadInt(buffer);
				gameStartFrame = protocol.ReadInt(buffer);
				lateBonus = protocol.ReadShort(buffer);
			}

			protected override void
				WritePacketData(
					IProtocol protocol,
					ByteBuffer buffer,
					IPacketFactory pf
				)
			{
				// The game type is written as a single byte, so its enum values must fit in 0 to
				// 255.
				protocol.WriteByte(buffer, (byte) gameType);
				protocol.WriteInt(buffer, gameEndFrame);
				protocol.WriteInt(buffer, gameStartFrame);
				protocol.WriteShort(buffer, lateBonus);
			}
	}
}
