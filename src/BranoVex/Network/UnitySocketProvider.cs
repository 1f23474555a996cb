/*
 * Builds TCP stream sockets for the requested address family and wraps each one together with the
 * packet-received service given to the constructor.
 */
using System.Net.Sockets;

namespace BranoVex.Network {
    public class UnitySocketProvider : SocketProvider {

        private BranoVex.Network.Packets.PacketReceivedService packetReceivedService;

        public UnitySocketProvider(BranoVex.Network.Packets.PacketReceivedService packetReceivedService) {
            this.packetReceivedService = packetReceivedService;
        }

        public Socket GetSocket(AddressFamily addressFamily) {
            // NoDelay sends small writes at once instead of letting Nagle's algorithm hold and
            // batch them.
            return new DotNetSocketWrapperUnity(new System.Net.Sockets.Socket(addressFamily, SocketType.Stream, ProtocolType.Tcp) { NoDelay = true }, packetReceivedService);
        }

    }
}
