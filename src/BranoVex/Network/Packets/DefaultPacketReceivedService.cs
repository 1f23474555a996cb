/*
 * Queues decoded packets under a lock and runs them later in arrival order. Packets reach
 * HandleIncomingPacket and are enqueued. ExecuteReceivedPacketTask, or an
 * EventForcePacketExecution from the global dispatcher, drains the queue while execution is not
 * paused. A SM_BATCHED_PACKET is unwrapped so each inner packet goes through ExecutePacket in list
 * order. Listener methods are found by reflection on the PacketListener attribute and handed to
 * the base class for registration.
 */
using System;
using BranoVex.EventDispatcher;
using System.Collections.Generic;
using System.Reflection;
using BranoVex.Network.Event;
using Calleza.Packets;

namespace BranoVex.Network.Packets
{
    public class DefaultPacketReceivedService : APacketReceivedService
    {
        private readonly Queue<Packet> receivedPacketsQueue = new Queue<Packet>();
        private bool isExecutionPaused;
        
        private Packet packet;
        private SM_BATCHED_PACKET batchedPacket;
        private const int MIN_LAG_MS = 1000;
        private const int MAX_LAG_MS = 4000;

        public DefaultPacketReceivedService(IPacketFactory packetFactory) : base(packetFactory)
        {
            // Subscribing here lets ReconnectableConnection's disconnection broadcast flush this
            // queue.
            GlobalEventDispatcher.GED.AddEventListener(this);
        }

        [EventListener]
        public void OnForceExecutePacketsEvent(EventForcePacketExecution evnt)
        {
            ExecuteReceivedPacketTask();
        }

        public override void RegisterPacketListeners(object objectInstance)
        {
            var type = objectInstance.GetType();
            // Public and non-public instance methods are scanned, so private listeners are found
            // too. Static methods are not.
            var methods = type.GetMethods(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            foreach (var method in methods)
            {
                if (Attribute.GetCustomAttribute(method, typeof(PacketListener)) != null)
                {
                    RegisterPacketListenerMethod(objectInstance, method, type);
                }
            }
        }

        protected override void HandleIncomingPacket(Packet packet)
        {
            lock (receivedPacketsQueue)
            {
                receivedPacketsQueue.Enqueue(packet);
            }
        }
        
        private void ClearReceivedPacketsQueue()
        {
            lock (receivedPacketsQueue)
            {
                // Any packet other than PacketForceHandledAfterDC is dropped. The kept ones return
                // to the queue in their original relative order. For example, with A, F1, B, F2
                // queued, only F1 and F2 remain.
                var packetForceHandledAfterDCs = new List<Packet>();
                while (receivedPacketsQueue.Count > 0)
                {
                    var nextPacket = receivedPacketsQueue.Dequeue();
                    if (nextPacket is PacketForceHandledAfterDC)
                    {
                        packetForceHandledAfterDCs.Add(nextPacket);
                    }
                }

                foreach (var lostPacket in packetForceHandledAfterDCs)
                {
                    receivedPacketsQueue.Enqueue(lostPacket);
                }
            }
        }

        public override void ExecuteReceivedPacketTask()
        {
            if (!isExecutionPaused)
            {
                ExecuteReceivedPackets();
            }
        }

        private void ExecuteReceivedPackets()
        {
            // The pause flag is rechecked before each packet, so a pause set by a handler stops
            // the drain after the current packet.
            while (receivedPacketsQueue.Count > 0 && !isExecutionPaused)
            {
                lock (receivedPacketsQueue)
                {
                    // Only the dequeue is locked, so the handler runs without holding the queue
                    // lock.
                    packet = receivedPacketsQueue.Dequeue();
                }
                BeginPacketExecution(packet);
            }
        }

        private void BeginPacketExecution(Packet packet)
        {
            // Batched packets are never passed to ExecutePacket themselves, only their contents.
            batchedPacket = packet as SM_BATCHED_PACKET;
            if (batchedPacket == null)
            {
                ExecutePacket(packet);
            }
            else
            {
                foreach (var batchedPackage in batchedPacket.packets)
                {
                    ExecutePacket(batchedPackage);
                }
            }
        }
    }
}
