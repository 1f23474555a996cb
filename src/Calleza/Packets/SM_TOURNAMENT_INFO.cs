/*
 * Reports tournament state as a bool, a long timestamp, an sbyte awards and a second bool, in that
 * fixed order for both reading and writing, with no base class data.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_TOURNAMENT_INFO : Packet
    {
		public bool registered;
        /// <summary>
        /// Holds 0 until ReadPacketData overwrites it, so a sender that never sets it writes 0.
        /// </summary>
        public long tournamentSeasonEndTimestamp = 0;
		public sbyte awards;
		public bool matchingServerFailure;
		
 		#region Packet
        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
    	{
            registered = protocol.ReadBool(buffer);
			tournamentSeasonEndTimestamp = protocol.ReadLong(buffer);
			awards = protocol.ReadSByte(buffer);
			matchingServerFailure = protocol.ReadBool(buffer);
		}
		
		protected override void WritePacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
            protocol.WriteBool(buffer, registered);
			protocol.WriteLong(buffer, tournamentSeasonEndTimestamp);
			protocol.WriteSByte(buffer, awards);
			protocol.WriteBool(buffer, matchingServerFailure);
		}
		#endregion
    }
}
