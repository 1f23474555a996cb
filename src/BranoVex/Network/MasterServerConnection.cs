/*
 * Builds the master-server link as a reconnectable connection labelled "MasterServer" and
 * registers it with the global event dispatcher. When the base class gives up reconnecting, it
 * broadcasts an EventMasterServerReconnectionGaveUp event so other listeners can react.
 */
using BranoVex.Network.Event;
using EatMe.Scripts.Util;
using BranoVex.Network.Packets;
using BranoVex.EventDispatcher;

namespace BranoVex.Network
{
    public class MasterServerConnection : ReconnectableConnection
    {
        public MasterServerConnection(IProtocol protocol,
                                   IPacketFactory packetFactory,
                                   SocketProvider socketProvider) : base(protocol, packetFactory, socketProvider, "MasterServer")
        {
            GlobalEventDispatcher.GED.AddEventListener(this);
            OnReconnectionGaveUp += OnServerReconnectionGaveUp;
        }

        private void OnServerReconnectionGaveUp()
        {
            GlobalEventDispatcher.GED.BroadcastEvent(new EventMasterServerReconnectionGaveUp());
        }
    }
}
