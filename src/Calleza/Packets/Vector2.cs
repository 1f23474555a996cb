/*
 * Sends two floats, X then Y, as one packet. Read and write keep that order, so changing only one
 * side would swap the axes.
 */
using BranoVex.Network;
using UnityEngine;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;


namespace  Calleza.Packets {
	/// <summary>
	/// Inside Calleza.Packets this name hides UnityEngine.Vector2.
	/// </summary>
	public class
		Vector2 : BranoVex.Network.Packets.Packet {
			public float X;
			public float Y;
			public
			Vector2(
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
				X = protocol.ReadFloat(buffer);
				Y = protocol.ReadFloat(buffer);
			}

			protected override void
				WritePacketData(
					IProtocol protocol,
					ByteBuffer buffer,
					IPacketFactory pf
				)
			{
				protocol.WriteFloat(buffer, X);
				protocol.WriteFloat(buffer, Y);
			}
	}
}
