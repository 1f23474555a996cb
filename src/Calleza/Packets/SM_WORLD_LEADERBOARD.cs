/*
 * Serializes a world leaderboard: a counted array of entry packets, each framed by a short body
 * length, then two shorts for the current player's position and points. Reading seeks to each
 * entry's computed end after the factory parses it. Writing patches each entry's length once its
 * body is written, so both sides stay aligned on the same layout.
 */
using BranoVex.Network;
using UnityEngine;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;


namespace  Calleza.Packets {
	public class
		SM_WORLD_LEADERBOARD : BranoVex.Network.Packets.Packet {
			public WorldLeaderboardEntry[] topPlayers;
			public short currentPlayerPosition;
			public short currentPlayerPoints;
			public
			SM_WORLD_LEADERBOARD(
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
				topPlayers = new WorldLeaderboardEntry[buffer.getShort()];
				for (int i = 0; i < topPlayers.Length; i ++)
				{
					int packetLength = protocol.ReadShort(buffer);
					int newPosition = buffer.Position + packetLength; 
					topPlayers[i] = (WorldLeaderboardEntry) pf.CreatePacket(buffer, null);
					buffer.position(newPosition);			
				}
				currentPlayerPosition = protocol.ReadShort(buffer);
				currentPlayerPoints = protocol.ReadShort(buffer);
			}

			protected override void
				WritePacketData(
					IProtocol protocol,
					ByteBuffer buffer,
					IPacketFactory pf
				)
			{
				// topPlayers must be non-null. An empty array writes only a zero count, and the
				// two player shorts follow right after it.
				protocol.WriteShort(buffer, topPlayers.Length);
				for (int i = 0; i < topPlayers.Length; i ++)
				{
					int lengthPosition = buffer.Position;
					protocol.WriteShort(buffer, 0); // null packet length, need to overwrite later
					int bodyStart = buffer.Position;
					topPlayers[i].SetPacketId(pf.GetPacketId(topPlayers[i]));
					topPlayers[i].WritePacketBody(protocol, buffer, pf);
					int endPosition = buffer.Position;
					buffer.position(lengthPosition);
					protocol.WriteShort(buffer, endPosition - bodyStart);
					buffer.position(endPosition);
				}
				protocol.WriteShort(buffer, currentPlayerPosition);
				protocol.WriteShort(buffer, currentPlayerPoints);
			}
	}
}
