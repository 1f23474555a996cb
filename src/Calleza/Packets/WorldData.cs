/*
 * Holds world-wide settings sent as one packet: a size, frame timing counts, radii, distances and
 * thresholds. ReadPacketData fills every field from the buffer and WritePacketData emits them in
 * the identical order. The byte layout therefore rests on that sequence, not on the field names.
 * GameDataContainer keeps an instance of this class in a static field.
 */
using BranoVex.Network;
using UnityEngine;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;


namespace  Calleza.Packets {
	public class
		WorldData : BranoVex.Network.Packets.Packet {
			public int WorldWidthAndHeight;
			public int FramesDelay;
			public int FramesExtrapolation;
			public int FrameDuration;
			public float RequiredSizeDifferenceToEatEater;
			public float DefaultFoodRadius;
			public float DefaultSeeWeedRadius;
			public float DefaultFishEggRadius;
			public float SeaWeedAffectingRadius;
			public int SeaWeedDangerDistance;
			public int SplitFoodRequired;
			public int BigFishDangerDistance;
			public int BigFishDangerScale;
			public
			WorldData(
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
				// The stream is four ints, then five floats, then four ints. Any peer reading this
				// packet must expect exactly that sequence of types.
				WorldWidthAndHeight = protocol.ReadInt(buffer);
				FramesDelay = protocol.ReadInt(buffer);
				FramesExtrapolation = protocol.ReadInt(buffer);
				FrameDuration = protocol.ReadInt(buffer);
				RequiredSizeDifferenceToEatEater = protocol.ReadFloat(buffer);
				DefaultFoodRadius = protocol.ReadFloat(buffer);
				DefaultSeeWeedRadius = protocol.ReadFloat(buffer);
				DefaultFishEggRadius = protocol.ReadFloat(buffer);
				SeaWeedAffectingRadius = protocol.ReadFloat(buffer);
				SeaWeedDangerDistance = protocol.ReadInt(buffer);
				SplitFoodRequired = protocol.ReadInt(buffer);
				BigFishDangerDistance = protocol.ReadInt(buffer);
				BigFishDangerScale = protocol.ReadInt(buffer);
			}

			protected override void
				WritePacketData(
					IProtocol protocol,
					ByteBuffer buffer,
					IPacketFactory pf
				)
			{
				// Mirrors ReadPacketData field by field. A new field must go in at the same
				// position in both methods, or every later value is misread.
				protocol.WriteInt(buffer, WorldWidthAndHeight);
				protocol.WriteInt(buffer, FramesDelay);
				protocol.WriteInt(buffer, FramesExtrapolation);
				protocol.WriteInt(buffer, FrameDuration);
				protocol.WriteFloat(buffer, RequiredSizeDifferenceToEatEater);
				protocol.WriteFloat(buffer, DefaultFoodRadius);
				protocol.WriteFloat(buffer, DefaultSeeWeedRadius);
				protocol.WriteFloat(buffer, DefaultFishEggRadius);
				protocol.WriteFloat(buffer, SeaWeedAffectingRadius);
				protocol.WriteInt(buffer, SeaWeedDangerDistance);
				protocol.WriteInt(buffer, SplitFoodRequired);
				protocol.WriteInt(buffer, BigFishDangerDistance);
				protocol.WriteInt(buffer, BigFishDangerScale);
			}
	}
}
