/*
 * Turns raw socket bytes into packets and dispatches them to registered listener methods.
 * HandleReceivedPacket frames the stream with a 2-byte size prefix that counts itself, waits for
 * more bytes while a frame is incomplete, and parses each complete frame by decrypting it,
 * decompressing it and building it with the packet factory. Subclasses decide how incoming packets
 * are queued and executed, with ExecuteReceivedPacketTask driven by the Unity update event.
 * Subclasses also decide how listener methods are found, while this base stores them by parameter
 * type and invokes them through reflection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using MilaDex.BranoVex.Network;
using BranoVex.EventDispatcher;
using BranoVex.EventDispatcher.Unity.UnityEventListeners;
using BranoVex.Network.Buffer;
using BranoVex.Util;
using Calleza.Packets;

namespace BranoVex.Network.Packets
{
    public abstract class APacketReceivedService : PacketReceivedService
    {
        /// <summary>
        /// Keyed by the exact parameter type, and ExecutePacket looks up packet.GetType(), so a
        /// listener declared for a base packet type is not reached by subclasses of that type.
        /// </summary>
        protected readonly Dictionary<Type, List<PacketListenerMethod>> packetListeners = new Dictionary<Type, List<PacketListenerMethod>>();

        protected IPacketFactory packetFactory;
        /// <summary>
        /// Incremented for each registration, and UnregisterPacketListeners does not decrease it.
        /// </summary>
        protected int methodHandlersCount = 0;

        protected APacketReceivedService(IPacketFactory packetFactory)
        {
            this.packetFactory = packetFactory;
        }

        public long PacketsReceived { get; private set; }

        [EventListener]
        protected void OnUpdate(UnityUpdateEvent updateEvent )
        {
            ExecuteReceivedPacketTask();
        }

        public void HandleReceivedPacket(ReadStateObject readStateObject, SocketContext socketContext)
        {
            ByteBuffer readBuffer = readStateObject.ReadBuffer;
            // Start means the next frame's size prefix has not been consumed yet; Continue means
            // ReadingPacketSize already holds the body length and only more bytes are awaited.
            if (readStateObject.ReadState == ReadState.Start)
            {
                const int minRequired = 2;
                // Returning here leaves the state at Start and the bytes unread, so the prefix is
                // read once a later receive adds the rest.
                if (readBuffer.remaining() < minRequired)
                {
                    return;
                }

                var readingPacketSize = readBuffer.getShort();
                // The prefix includes its own 2 bytes, so 2 means an empty body, and a size above
                // Capacity can never fit. On failure all buffered bytes are discarded and framing
                // restarts.
                if (readingPacketSize < minRequired || readingPacketSize > readBuffer.Capacity)
                {
                    Debug.LogError("Received invalid packet size: " + readingPacketSize);
                    readBuffer.clear();
                    readBuffer.limit(0);
                    readStateObject.ReadState = ReadState.Start;
                    return;
                }
                // Example: a prefix of 10 means an 8-byte body follows.
                readStateObject.ReadingPacketSize = readingPacketSize - 2;

            }
            // Example: a body of 8 with 5 bytes buffered sets Continue, and the next call skips
            // the prefix and compares again.
            if (readBuffer.remaining() < readStateObject.ReadingPacketSize)
            {
                readStateObject.ReadState = ReadState.Continue;
            }
            else
            {
                ParsePacket(readBuffer, readStateObject.ReadingPacketSize, socketContext);

                CleanupBuffer(readBuffer);
                readStateObject.ReadState = ReadState.Start;

                if (readBuffer.hasRemaining())
                {
                    // Handles several frames from one receive. Example: frames of 10 and 6 bytes
                    // arriving together are parsed one after the other.
                    HandleReceivedPacket(readStateObject, socketContext);
                }
            }
        }

        public abstract void ExecuteReceivedPacketTask();
        public abstract void RegisterPacketListeners(object objectInstance);

        /// <summary>
        /// Only one-parameter methods are accepted, keyed by that parameter's type. Registering the
        /// same method twice adds it twice, so it runs twice per packet.
        /// </summary>
        protected void RegisterPacketListenerMethod(object packetHandlerInstance, MethodInfo method, Type type)
        {
            var parameters = method.GetParameters();
            if (parameters.Length == 1)
            {
                var packetType = parameters[0].ParameterType;
                List<PacketListenerMethod> methods;
                if (packetListeners.ContainsKey(packetType))
                {
                    methods = packetListeners[packetType];
                }
                else
                {
                    methods = packetListeners[packetType] = new List<PacketListenerMethod>();
                }

                methods.Add(new PacketListenerMethod(packetHandlerInstance, method));
                methodHandlersCount++;
            }
            else
            {
                Debug.LogError(String.Format("PacketListener Method: {0}#{1} Does not have 1 parameter!", type.FullName, method.Name));
            }
        }

        public void UnregisterPacketListeners(object objectInstance)
        {
            foreach (var listeners in packetListeners.Values)
            {
                // Matches by reference. Emptied lists stay in the dictionary, so their packet
                // types then get neither a call nor the no-handler warning.
                listeners.RemoveAll(p => p.PacketListenerInstance == objectInstance);
            }
        }

        protected void ExecutePacket(Packet packet)
        {
            if(packet == null)
            {
                return;
            }
            var packetType = packet.GetType();
            if (packetListeners.ContainsKey(packetType))
            {                  
                // Iterates a snapshot so listeners may register or unregister during dispatch.
                // Each listener's exception is caught separately so the rest still run.
                foreach (PacketListenerMethod packetListener in packetListeners[packetType].ToArray())
                {
                    try
                    {
                        packetListener.Invoke(packet);
                    }
                    catch (Exception e)
                    {
                       Util.Debug.LogError("An error occured executing packet: " + packetType.FullName + " exception : "+ e);                      
                    }
                }
            }
            else if (packetType == packet.GetType())
            {
                Util.Debug.LogWarning(String.Format("Recieved Packet {0} which has no packet handlers?!", packet.GetType().FullName));
            }
        }

        protected abstract void HandleIncomingPacket(Packet packet);

        /// <summary>
        /// Works on a slice limited to this frame, so decryption and decompression see only its
        /// bytes, and the last step advances readBuffer past the frame.
        /// </summary>
        private void ParsePacket(ByteBuffer readBuffer, int packetSize, SocketContext socketContext)
        {
            var packetBuffer = readBuffer.slice().limit(packetSize);

            Server.CryptContext.decrypt(packetBuffer);
            // Decryption must come first; decompress may return a different buffer, which the
            // factory then reads.
            packetBuffer = socketContext.Compressor.decompress(packetBuffer);           

            Packet packet = packetFactory.CreatePacket(packetBuffer, Server.CryptContext);

            // The as cast yields null for a null packet or any other type, so the test below
            // cannot throw.
            SM_STREAM_COMPRESSION_ENABLED streamCompressionEnabledPacket = packet as SM_STREAM_COMPRESSION_ENABLED;
            if (packet != null)
            {
                if (packetBuffer.hasRemaining())
                {
                    // Leftover bytes are only logged, and the packet is still counted and
                    // dispatched.
                    Util.Debug.LogError("Packet not fully read!: " + packetBuffer);
                }

                PacketsReceived++;

                // This packet switches on the per-connection compressor for later frames and is
                // not passed to HandleIncomingPacket.
                if (streamCompressionEnabledPacket != null)
                {
                    // Enable compression.
                    socketContext.Compressor.enable();
                }
                else
                {
                    HandleIncomingPacket(packet);
                }                
            }

            // Advances even when the factory returned null, so the next frame's prefix stays
            // aligned.
            readBuffer.position(readBuffer.Position + packetSize);
        }

        /// <summary>
        /// Keeps unread bytes of a following frame or empties the buffer entirely. With the limit
        /// at 0 the next receive, which writes at the limit, starts at index 0.
        /// </summary>
        private void CleanupBuffer(ByteBuffer readBuffer)
        {
            if (readBuffer.hasRemaining())
            {
                readBuffer.compactForReading();
            }
            else
            {
                readBuffer.clear();
                // We need to empty out the buffer because otherwise the packetsize reads false data
                readBuffer.limit(0);
            }
        }

        /// <summary>
        /// Pairs a listener instance with its MethodInfo; ToString gives a "Type.Method" name for
        /// logs.
        /// </summary>
        protected class PacketListenerMethod
        {
            internal readonly object PacketListenerInstance;
            private readonly MethodInfo packetListenerMethod;

            public PacketListenerMethod(object packetListenerInstance, MethodInfo packetListenerMethod)
            {
                this.PacketListenerInstance = packetListenerInstance;
                this.packetListenerMethod = packetListenerMethod;
            }

            internal void Invoke(params object[] parameters)
            {
                packetListenerMethod.Invoke(PacketListenerInstance, parameters);
            }

            public override string ToString()
            {
                return PacketListenerInstance.GetType().FullName + "." + packetListenerMethod.Name;
            }
        }
    }
}
