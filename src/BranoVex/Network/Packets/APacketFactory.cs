/*
 * Maps integer packet ids to packet types in both directions and builds packets from incoming
 * bytes. Subclasses call RegisterPacket to fill both maps. CreatePacket then reads an id through
 * the assigned protocol, instantiates the registered type, decrypts when asked, and lets the
 * packet parse its own body. GetPacketId gives the reverse lookup used when sending.
 */
using System;
using System.Collections.Generic;
using BranoVex.Network.Buffer;
using BranoVex.Network.Crypto;
using BranoVex.Util;

namespace BranoVex.Network.Packets
{
    public class APacketFactory : IPacketFactory
    {
        /// <summary>
        /// Must be assigned before CreatePacket runs, because it reads the packet id.
        /// </summary>
        public IProtocol protocol;

        protected readonly Dictionary<PacketId, Type> packetsTypeMap = new Dictionary<PacketId, Type>();
        private readonly Dictionary<Type, PacketId> packetIdsMap = new Dictionary<Type, PacketId>();

        public Packet CreatePacket(ByteBuffer readBuffer, CryptContext cryptContext = null)
        {
            // Only the id has been consumed at this point, so the id is always read before any
            // decryption.
            var packetId = new PacketId(protocol.ReadPacketId(readBuffer));
            if (!packetsTypeMap.ContainsKey(packetId))
            {
                Debug.LogError("[PacketFactoryImpl] Packet " + packetId + " not found");
                // Unknown ids yield null rather than an exception, so callers must handle a null
                // packet.
                return null;
            }

            var packetType = packetsTypeMap[packetId];
            // Activator needs each registered type to have a public parameterless constructor.
            var packet = (Packet)Activator.CreateInstance(packetType);

            if (cryptContext != null && packet is EncryptedPacket)
            {
                // Decryption runs on the buffer after the id is read and before ReadPacket parses
                // the body, and only for EncryptedPacket types.
                cryptContext.decryptPacket(readBuffer);
            }
            
            packet.SetPacketId(packetId);
            packet.ReadPacket(protocol, readBuffer, this);
            return packet;
        }

        public PacketId GetPacketId(Packet packet)
        {
            // The dictionary indexer throws KeyNotFoundException for a packet type that was never
            // registered.
            return packetIdsMap[packet.GetType()];
        }

        protected internal void RegisterPacket<T>(int id) where T : Packet
        {
            PacketId packetId = new PacketId(id);
            if (packetsTypeMap.ContainsKey(packetId))
            {
                Debug.LogError("[PacketFactoryImpl] Registered Packet" + packetId + " twice!");
                // A duplicate id keeps its first registration. Registering one type under two ids
                // keeps both forward entries, but the reverse map holds only the later id.
                return;
            }

            var packetType = typeof(T);

            packetsTypeMap[packetId] = packetType;

            packetIdsMap[packetType] = packetId;
        }
    }
}
