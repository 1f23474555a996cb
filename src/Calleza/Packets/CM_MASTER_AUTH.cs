/*
 * Packs a client's login details into a fixed sequence of eleven fields and unpacks them in the
 * identical sequence: two enums, an account id, a token, a resume flag, versions, local time, a
 * country code and strings. Both enums travel as a single byte each, and the other fields use the
 * protocol's typed readers and writers. The MSPacket base step runs after the fields on both
 * paths.
 */
namespace Calleza.Packets
{
    using Calleza.Enums;
    using BranoVex.Network;
    using BranoVex.Network.Buffer;
    using BranoVex.Network.Packets;

    public class CM_MASTER_AUTH : MSPacket, PreloadingPacket
    {
        public DeviceType deviceType;
        public long accountId;
        public string authToken;
        public bool resumingGame;
        public string adKey;
        public int clientVersion;
        public long localTime;
        public short countryCode;
        public string removedPushNotificationKey;
        public int clientCommonVersion;
        public ClientSource source;

        public CM_MASTER_AUTH() { }

        /// <summary>
        /// WritePacketData matches this field order one for one; adding or moving a field means
        /// changing both methods at the same position, or every later field decodes from the wrong
        /// bytes.
        /// </summary>
        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            // The device type is the first value in the payload, read through ReadEnum with
            // typeof(DeviceType) to mirror the byte written first by WritePacketData.
            this.deviceType = (DeviceType) protocol.ReadEnum(buffer, typeof (DeviceType));
            this.accountId = protocol.ReadLong(buffer);
            this.authToken = protocol.ReadString(buffer);
            this.resumingGame = protocol.ReadBool(buffer);
            this.adKey = protocol.ReadString(buffer);
            this.clientVersion = protocol.ReadInt(buffer);
            this.localTime = protocol.ReadLong(buffer);
            this.countryCode = protocol.ReadShort(buffer);
            this.removedPushNotificationKey = protocol.ReadString(buffer);
            this.clientCommonVersion = protocol.ReadInt(buffer);
            this.source = (ClientSource) protocol.ReadEnum(buffer, typeof (ClientSource));

            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            // Enums go out as a byte by cast, so each DeviceType value must lie in 0..255 to pass
            // through the cast unchanged.
            protocol.WriteByte(buffer, (byte) this.deviceType);
            protocol.WriteLong(buffer, this.accountId);
            protocol.WriteString(buffer, this.authToken);
            protocol.WriteBool(buffer, this.resumingGame);
            protocol.WriteString(buffer, this.adKey);
            protocol.WriteInt(buffer, this.clientVersion);
            protocol.WriteLong(buffer, this.localTime);
            protocol.WriteShort(buffer, this.countryCode);
            protocol.WriteString(buffer, this.removedPushNotificationKey);
            protocol.WriteInt(buffer, this.clientCommonVersion);
            // The source enum is the last field on both sides, again narrowed to one byte, so the
            // same 0..255 range applies to ClientSource values.
            protocol.WriteByte(buffer, (byte) this.source);

            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
