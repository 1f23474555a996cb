/*
 * Packs twenty-two tuning values into one packet: camera size and constants, scale constants, two
 * timers, eight split camera multipliers, a split cooldown, a turn speed, a position offset limit
 * and a split count. Floats and ints are mixed throughout, so the read and write lists must agree
 * field by field. Each field needs both the same position and the same read or write method on
 * both sides.
 */
using BranoVex.Network.Buffer;

namespace Calleza.Packets
{
	public class SettingsData : BranoVex.Network.Packets.Packet
	{
		public float DefaultCamSize;
		public float CamConstant1;
		public float CamConstant2;
		public float CamConstant3;
		public float ScaleConstant1;
		public float ScaleConstant2;
		public float ScaleConstant3;
		public float ScaleConstant4;
		/// <summary>
		/// These two int timers interrupt the run of floats, and the eight multipliers follow them.
		/// </summary>
		public int GameOverTimeSeconds;
		public int GodModeTimeSeconds;
		/// <summary>
		/// There are eight separately named multipliers rather than an array, so the layout fixes
		/// their count. Adding a ninth means a new field plus matching read and write calls.
		/// </summary>
		public float SplistCamMult1;
		public float SplistCamMult2;
		public float SplistCamMult3;
		public float SplistCamMult4;
		public float SplistCamMult5;
		public float SplistCamMult6;
		public float SplistCamMult7;
		public float SplistCamMult8;
		public int SplitCooldownInMs;
		public float FishTurnSpeed;
		public int ClientMaxPositionOffsetMagnitude;
		/// <summary>
		/// This is the last field in the buffer, so new settings appended after it leave every
		/// earlier position unchanged.
		/// </summary>
		public int maxSplicCount;

		public SettingsData()
		{
		}

		/// <summary>
		/// Reads the twenty-two values in declaration order, switching between ReadFloat and
		/// ReadInt to match each field's type.
		/// </summary>
		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
		{
			DefaultCamSize = protocol.ReadFloat(buffer);
			CamConstant1 = protocol.ReadFloat(buffer);
			CamConstant2 = protocol.ReadFloat(buffer);
			CamConstant3 = protocol.ReadFloat(buffer);
			ScaleConstant1 = protocol.ReadFloat(buffer);
			ScaleConstant2 = protocol.ReadFloat(buffer);
			ScaleConstant3 = protocol.ReadFloat(buffer);
			ScaleConstant4 = protocol.ReadFloat(buffer);
			GameOverTimeSeconds = protocol.ReadInt(buffer);
			GodModeTimeSeconds = protocol.ReadInt(buffer);
			SplistCamMult1 = protocol.ReadFloat(buffer);
			SplistCamMult2 = protocol.ReadFloat(buffer);
			SplistCamMult3 = protocol.ReadFloat(buffer);
			SplistCamMult4 = protocol.ReadFloat(buffer);
			SplistCamMult5 = protocol.ReadFloat(buffer);
			SplistCamMult6 = protocol.ReadFloat(buffer);
			SplistCamMult7 = protocol.ReadFloat(buffer);
			SplistCamMult8 = protocol.ReadFloat(buffer);
			SplitCooldownInMs = protocol.ReadInt(buffer);
			FishTurnSpeed = protocol.ReadFloat(buffer);
			ClientMaxPositionOffsetMagnitude = protocol.ReadInt(buffer);
			maxSplicCount = protocol.ReadInt(buffer);
		}

		/// <summary>
		/// Must mirror ReadPacketData call for call. Both the position and the method used for each
		/// field have to match on the two sides.
		/// </summary>
		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
		{
			protocol.WriteFloat(buffer, DefaultCamSize);
			protocol.WriteFloat(buffer, CamConstant1);
			protocol.WriteFloat(buffer, CamConstant2);
			protocol.WriteFloat(buffer, CamConstant3);
			protocol.WriteFloat(buffer, ScaleConstant1);
			protocol.WriteFloat(buffer, ScaleConstant2);
			protocol.WriteFloat(buffer, ScaleConstant3);
			protocol.WriteFloat(buffer, ScaleConstant4);
			protocol.WriteInt(buffer, GameOverTimeSeconds);
			protocol.WriteInt(buffer, GodModeTimeSeconds);
			protocol.WriteFloat(buffer, SplistCamMult1);
			protocol.WriteFloat(buffer, SplistCamMult2);
			protocol.WriteFloat(buffer, SplistCamMult3);
			protocol.WriteFloat(buffer, SplistCamMult4);
			protocol.WriteFloat(buffer, SplistCamMult5);
			protocol.WriteFloat(buffer, SplistCamMult6);
			protocol.WriteFloat(buffer, SplistCamMult7);
			protocol.WriteFloat(buffer, SplistCamMult8);
			protocol.WriteInt(buffer, SplitCooldownInMs);
			protocol.WriteFloat(buffer, FishTurnSpeed);
			protocol.WriteInt(buffer, ClientMaxPositionOffsetMagnitude);
			protocol.WriteInt(buffer, maxSplicCount);
		}

	}
}
